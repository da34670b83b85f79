/*
 * Points a camera at a list of target transforms and keeps them in view. With no targets it snaps
 * to one of two fixed positions chosen by base_num. Otherwise it smooth-damps toward the centre of
 * the targets' bounding box plus an offset, and eases that offset's height and depth by the box's
 * widest horizontal extent.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public List<Transform> targets;

    public Vector3 offSet;

    private Vector3 velocity;
    public float smoothtime = 0.5f;

    public float zoomlimiter = 30f;
    public float min_zoom;
    public float max_zoom;

    public float min_z;
    public float max_z;

    public Camera cam;
    public GameController gamecon;

    public Vector3 basePos,basePos2;

    public int base_num;

    // Start is called before the first frame update
    void Start()
    {
        gamecon = FindObjectOfType<GameController>();
        cam = GetComponent<Camera>();
    }

    private void LateUpdate()
    {
        if(targets.Count == 0)
        {
            if(base_num == 0)
            {
                transform.position = basePos;
            }
            else
            {
                transform.position = basePos2;
            }
        }
        else
        {
            Move();
            Zoom();
        }
    }

    void Zoom()
    {
        // The widest extent divided by zoomlimiter is the blend factor, which Mathf.Lerp clamps to
        // 0..1. For example, targets 15 apart with a limiter of 30 give a value halfway between
        // min_zoom and max_zoom, and a spread of 30 or more gives max_zoom.
        float newZoom = Mathf.Lerp(min_zoom, max_zoom, GetGreatestDistance() / zoomlimiter);
        // Each frame moves offSet.y only a deltaTime fraction of the way to the goal, so zoom
        // changes ease in instead of jumping.
        offSet.y = Mathf.Lerp(offSet.y, newZoom, Time.deltaTime);

        float newEZ = Mathf.Lerp(min_z, max_z, GetGreatestDistance() / zoomlimiter);
        // Depth is blended as a positive magnitude and then negated, so offSet.z stays behind the
        // targets while it eases toward -newEZ.
        offSet.z = -Mathf.Lerp(-offSet.z, newEZ, Time.deltaTime);

    }

    void Move()
    {
        var centerPoint = GetCenterPoint();
        var newPos = centerPoint + offSet;

        // velocity is passed by ref and kept between frames so SmoothDamp can keep the motion
        // continuous.
        transform.position = Vector3.SmoothDamp(transform.position, newPos, ref velocity, smoothtime);
    }

    float GetGreatestDistance()
    {
        // Also removes destroyed targets.
        if (targets.Count == 0) return 0f;

        var OriginPos = Vector3.zero;
        var first = targets.Find(t => t != null);
        if (first != null) OriginPos = first.position;

        // The box starts at a live target with zero size, not at the origin, so the world origin
        // is never counted inside the bounds.
        var bounds = new Bounds(OriginPos, Vector3.zero);
        for (int i = 0; i < targets.Count; i++)
        {
            if(targets[i] == null)
            {
                // Decrementing i after RemoveAt makes the loop look again at the index that the
                // next element has shifted into.
                targets.RemoveAt(i--);
            }
            else
            {
                bounds.Encapsulate(targets[i].position);
            }
            
        }
        var greatestDistance = bounds.size.x;

        // Only the x and z spread count, so height differences between targets never change the
        // zoom.
        if (greatestDistance < bounds.size.z) greatestDistance = bounds.size.z;

        return greatestDistance;
    }

    Vector3 GetCenterPoint()
    {
        if (targets.Count == 0) return Vector3.zero;

        var OriginPos = Vector3.zero;
        var first = targets.Find(t => t != null);
        if (first != null) OriginPos = first.position;

        var bounds = new Bounds(OriginPos, Vector3.zero);
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i] == null)
            {
                targets.RemoveAt(i--);
            }
            else
            {
                bounds.Encapsulate(targets[i].position);
            }
        }

        return bounds.center;
    }
}
