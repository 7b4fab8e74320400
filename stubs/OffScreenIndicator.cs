// Stand-in for Greyman's OffScreenIndicator: keeps the list of targets it points at.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman
{
    public class OffScreenIndicator : MonoBehaviour
    {
        public List<Transform> targets = new List<Transform>();

        public void AddIndicator(Transform target, int indicatorID)
        {
            if (!targets.Contains(target)) targets.Add(target);
        }

        public void RemoveIndicator(Transform target)
        {
            targets.Remove(target);
        }
    }
}
