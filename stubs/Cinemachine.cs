// Stand-in for Cinemachine: the virtual camera and the framing transposer whose distance the game sets.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public List<CinemachineComponentBase> components = new List<CinemachineComponentBase>();

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }

        /// <summary>
        /// Drops only components of type T; Cinemachine replaces whatever component holds the same
        /// pipeline stage.
        /// </summary>
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            components.RemoveAll(c => c is T);
            var added = new T();
            components.Add(added);
            return added;
        }
    }

    public class CinemachineComponentBase { }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_CameraDistance = 10;
    }
}
