/*
 * Animates one slime droplet that falls under friction and gravity applied each frame, wobbles its
 * scale, and stretches a SlimeLine from a fixed anchor to itself. When it drops below the anchor's
 * height, it notifies the line, returns its transform to the pool and removes its own component.
 */
using UnityEngine;

public class SlimeBall : MonoBehaviour
{
    public UnityEngine.Vector3 AnchorPoint { get; set; }
    const float FRICTION = 0.98f;
    const float GRAVITY = 1.1f;
    public SlimeLayerPartsPool Pool { get; set; }
    const float SIZE_RATIO = 0.01f;
    SlimeLine mSlimeLine;
    public SlimeLine SlimeLine { set { mSlimeLine = value; UpdateSlimeLine(); } get { return mSlimeLine; } }
    public Transform Transform { get { mTransform = mTransform ? mTransform : transform; return mTransform; } }
    public Vector3 Velocity { get; set; }
    const float WOBBLE_AMP = 0.2f;
    const float WOBBLE_PERIOD = 0.33f;

    Transform mTransform;

    float Size { get; set; }
    float WobblePhase { get; set; }

    void Start()
    {
        Size = RandomSize();
        WobblePhase = RandomWobblePhase();
        UpdateScale();
    }

    void Update()
    {
        UpdatePosition();
        UpdateScale();
        UpdateSlimeLine();
        RemoveOnSplash();
    }

    void UpdatePosition()
    {
        // Motion is applied per frame and not scaled by time: friction keeps 98 percent of the
        // velocity, then 1.1 units of downward speed are added.
        Velocity *= FRICTION;
        Velocity += GRAVITY * Vector3.down;
        Transform.position += Velocity;
    }

    void UpdateScale()
    {
        float wobble = CalculateScaleWobble();

        Vector3 sizeDelta = Vector3.one;
        sizeDelta.x = 1 + wobble;
        sizeDelta.y = 1 - wobble;

        // The wobble stretches x and squashes y by the same amount; Size 20 with a wobble of 0.2
        // gives a scale of (0.24, 0.16, 0.2).
        Transform.localScale = SIZE_RATIO * Size * sizeDelta;
    }

    void UpdateSlimeLine()
    {
        if (SlimeLine)
        {
            SlimeLine.Active = true;
            SlimeLine.PointA = AnchorPoint;
            SlimeLine.PointB = Transform.position;
            // The line is four times wider at the anchor than at the ball.
            SlimeLine.WidthA = 4 * Size;
            SlimeLine.WidthB = Size;
            SlimeLine.Update();
            SlimeLine.IsSnapped = CalculateSlimeLineIsSnapped(SlimeLine);
        }
    }

    void RemoveOnSplash()
    {
        if (Transform.position.y < AnchorPoint.y)
        {
            this.enabled = false;
            if (SlimeLine)
            {
                SlimeLine.OnDoneSnapping();
            }
            // The GameObject goes back to the pool for reuse, and only this component is
            // destroyed.
            Pool.PutBall(Transform);
            Destroy(this);
        }
    }

    float RandomSize()
    {
        const int SIZE_MIN = 15;
        const int SIZE_MAX = 40;
        // The integer Range excludes the maximum, so sizes run from 15 to 39.
        return Random.Range(SIZE_MIN, SIZE_MAX);
    }

    float RandomWobblePhase()
    {
        return Random.Range(0, 2 * Mathf.PI);
    }

    bool CalculateSlimeLineIsSnapped(SlimeLine line)
    {
        if (line.IsSnapped)
        {
            return true;
        }

        if (Velocity.y < 0)
        {
            return true;
        }

        // Once snapped, a line stays snapped; otherwise a falling ball or a line stretched past
        // FullLength snaps it.
        return (line.PointB - line.PointA).magnitude > line.FullLength;
    }

    float CalculateScaleWobble()
    {
        float t = Time.time;
        float param = 2 * Mathf.PI * t / WOBBLE_PERIOD + WobblePhase;
        return WOBBLE_AMP * Mathf.Sin(param);
    }
}
