// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows its targets with the horizontal
// offset the game sets; a shake prints one line; the numeric boundaries keep the value the game sets; the rooms
// extension tells when the camera's target walks into another room.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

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

    // rooms as world rectangles; when the first target moves into another room, the started-transition event gets
    // (current room, previous room), then the finished-transition one (no camera tween to wait for here)
    public class ProCamera2DRooms : MonoBehaviour
    {
        public List<Rect> Rooms = new List<Rect>();
        public UnityEvent<int, int> OnStartedTransition = new UnityEvent<int, int>();
        public UnityEvent<int, int> OnFinishedTransition = new UnityEvent<int, int>();
        public int CurrentRoomIndex = -1;

        void LateUpdate()
        {
            var cam = GetComponent<ProCamera2D>();
            if (cam.CameraTargets.Count == 0 || !cam.CameraTargets[0].TargetTransform) return;
            Vector2 t = cam.CameraTargets[0].TargetTransform.position;
            int room = Rooms.FindIndex(r => r.Contains(t));
            if (room < 0 || room == CurrentRoomIndex) return;
            int previous = CurrentRoomIndex;
            CurrentRoomIndex = room;
            if (previous < 0) return;
            OnStartedTransition.Invoke(room, previous);
            OnFinishedTransition.Invoke(room, previous);
        }
    }
}
