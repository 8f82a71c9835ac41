// Stand-in for Cinemachine (Unity's camera package): a virtual camera with only its priority; nothing is filmed.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority;
    }
}
