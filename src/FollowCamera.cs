/*
 * Drives an orthographic camera that frames every target. The larger side of the targets' bounds
 * sets the zoom through zoomLevel, and the center is clamped so the view stays inside a boundary
 * rectangle around the world origin. Both are eased by the smoothing values. Start snaps into
 * place and LateUpdate follows once targets have moved.
 */
using UnityEngine;

namespace EvviTro
{
    public class FollowCamera : MonoBehaviour
    {

        [SerializeField] float smoothing = 5f;

        [SerializeField] Vector2 boundary = Vector2.one;

        /// <summary>
        /// Maps the bounds' larger side to orthographic size; by default a side of 0 gives 2.5 and
        /// a side of 10 gives 5.
        /// </summary>
        [SerializeField] AnimationCurve zoomLevel = AnimationCurve.Linear(0, 2.5f, 10, 5);
        [SerializeField] float zoomSmoothing = 3f;

        [SerializeField] Transform[] targets;

        Camera camera;


        void Start()
        {
            camera = GetComponent<Camera>();
            // Passing false snaps into place so the first frame does not ease in from the scene
            // position.
            MoveCamera(false);
        }

        void LateUpdate()
        {
            // A smoothing of 0 or less makes every frame snap.
            MoveCamera(smoothing > 0f);
        }

        void MoveCamera(bool lerp)
        {
            if (targets.Length == 0)
            {
                return;
            }

            // Figure out how much BOX we want to see
            Bounds bounds = new Bounds(targets[0].position, Vector3.zero);

            // The bounds start at zero size on the first target and grow to include the rest.
            for (int i = 1; i < targets.Length; i++)
            {
                bounds.Encapsulate(targets[i].position);
            }



            Vector3 centerPoint = bounds.center;
            // Targets at (0,0) and (4,2) give a size of 4, and the default curve turns that into
            // 3.5.
            var targetSize = Mathf.Max(bounds.size.x, bounds.size.y);


            // Zoom
            if (zoomSmoothing > 0f)
            {
                camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, zoomLevel.Evaluate(targetSize), Time.deltaTime * zoomSmoothing);
            }
            else
            {
                camera.orthographicSize = zoomLevel.Evaluate(targetSize);
            }


            // Stay Within Bounds
            centerPoint.x = Mathf.Clamp(centerPoint.x,
                            (-boundary.x / 2) + (camera.orthographicSize * camera.aspect),
                            (boundary.x / 2) - (camera.orthographicSize * camera.aspect));

            // Both axes are kept inset by half the view: the height is orthographicSize and the
            // width is that times aspect. A boundary 20 wide with size 5 at 16:9 limits x to about
            // ±1.11.
            centerPoint.y = Mathf.Clamp(centerPoint.y,
                            (-boundary.y / 2) + (camera.orthographicSize),
                            (boundary.y / 2) - (camera.orthographicSize));

            // Add depth
            centerPoint.z = transform.position.z;

            // Update current position
            if (lerp)
            {
                // This moves a deltaTime*smoothing fraction of the remaining distance each frame.
                transform.position = Vector3.Lerp(transform.position, centerPoint, Time.deltaTime * smoothing);
            }
            else
            {
                transform.position = centerPoint;
            }
        }

        void OnDrawGizmos()
        {
            // Draws the boundary rectangle around the origin in the editor.
            Gizmos.DrawWireCube(Vector3.zero, boundary);
        }
    }
}
