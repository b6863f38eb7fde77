// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows its targets with the horizontal
// offset the game sets; a shake prints one line; the numeric boundaries keep the value the game sets.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public float OffsetX;
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        void LateUpdate()
        {
            if (CameraTargets.Count == 0 || !CameraTargets[0].TargetTransform) return;
            Vector3 t = CameraTargets[0].TargetTransform.position;
            transform.position = new Vector3(t.x + OffsetX, t.y, transform.position.z);
        }
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        public void Shake(int presetIndex) => EngineHost.Print($"shake: {presetIndex}");
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float LeftBoundary;
    }
}
