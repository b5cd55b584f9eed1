/*
 * A MonoBehaviour that turns its own z-rotation each frame to point at a fixed world point chosen
 * by the actor's action type. SetTarget chooses the point, and Update applies GetRotation, which
 * keeps the x and y rotation as they are.
 */
using static Jallalio.Quest.Actors;
using UnityEngine;

namespace Jallalio.Quest
{
    public class QuestWireObject : MonoBehaviour
    {
        private Vector3 lookAtPosition = Vector3.zero;
        
        /// <summary>
        /// Only JumpUp, JumpUpDown and Wire set a point. Any other type keeps the previous point,
        /// which starts at the origin.
        /// </summary>
        public void SetTarget(ActorActionType actionType)
        {
            switch (actionType)
            {
                case ActorActionType.JumpUp:
                    lookAtPosition = new Vector3(4,20, 0.0f);
                    break;
                case ActorActionType.JumpUpDown:
                    lookAtPosition = new Vector3(6.7f,20, 0.0f);
                    break;
                case ActorActionType.Wire:
                    lookAtPosition = new Vector3(-4.5f,10, 0.0f);
                    break;
            }
        }
        
        public Vector3 GetRotation()
        {
            Vector3 pos = Vector3.zero;
              Vector3 lookAt = Vector3.zero;

              pos = transform.position;
            lookAt = lookAtPosition;
            // When the object is already on the target, the current angles are kept rather than
            // snapping to Atan2(0, 0), which is 0.
            if (pos == lookAt)
              {
                  return transform.eulerAngles;
              }

              float dx = lookAt.x - pos.x;
              float dy = lookAt.y - pos.y;
              Vector3 rot = transform.eulerAngles;
              // The angle in degrees from the x axis to the target. From (0, 0), the JumpUp point
              // (4, 20) gives Atan2(20, 4) ≈ 78.7°, and the Wire point (-4.5, 10) gives ≈ 114.2°.
              rot.z = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
              return rot;
        }

        // Update is called once per frame
        public void Update()
        {
            transform.eulerAngles = GetRotation();
        }
    }
}
