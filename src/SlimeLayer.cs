/*
 * Drives slime effects on one layer. A splash throws balls that trail lines, and a pulled item
 * stretches a line from below the surface to each of its anchors until the line snaps. Ball and
 * line objects come from a SlimeLayerPartsPool on the "Parts" child and are parented under a
 * Container created when first needed. Pulled lines are tracked per anchor: each Update moves the
 * line's far end to the anchor, marks it snapped once it is longer than its FullLength, and drops
 * entries whose line component is gone. StopPullSlime only marks lines snapped; the line then
 * springs back and removes itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SlimeLayer : MonoBehaviour 
{
	/// <summary>
	/// World units below Surface used by Bottom.
	/// </summary>
	public const int SLIME_DEPTH = 150;
	public const float SPLASH_BALL_SPACING = 50f;
	public const float SPLASH_LINE_LENGTH = 160f;
	public const float SPLASH_STRENGTH = 0.66f;
	public const float SPLASH_SPREAD = 0.13f;
	public const float SPLASH_VELOCITY_VARIANCE = 0.3f;
	public const float SPLASH_X_DAMPING = 0.5f;

	protected Transform m_Container;
	protected SlimeLayerPartsPool m_Parts;
	protected Renderer m_Renderer;
	protected Transform m_Transform;
	protected Transform m_Surface;
	protected Dictionary<Transform, SlimeLine> m_SlimeLinesByAnchor;

	public void SplashItem(ISplashSlime item) 
	{
		// One ball per 50 units of item width, rounded down: a width of 160 gives 3 balls, and
		// anything under 50 gives none.
		for (var i = NumSplashBallsForItem(item); i > 0; i--) {
			CreateSlimeBall(item);
		}
	}

	public void StartPullSlime(IPullSlime item) 
	{
		foreach (var anchor in item.SlimeAnchorList) {
			CreateSlimeLine(anchor);
		}
	}

	public void StopPullSlime(IPullSlime item)
	{
		foreach (var anchor in item.SlimeAnchorList) {
			if (SlimeLinesByAnchor.ContainsKey(anchor)) {
				SlimeLinesByAnchor[anchor].IsSnapped = true;
			}
		}
	}

	public Vector3 Bottom { get { return Surface + Vector3.down * SLIME_DEPTH; } }

	public SlimeLayerPartsPool Parts 
	{
		get {
			if (!m_Parts) {
				m_Parts = Transform.Find("Parts").gameObject.AddComponent<SlimeLayerPartsPool>();
			}
			return m_Parts;
		}
	}

	public Renderer Renderer 
	{
		get {
			m_Renderer = m_Renderer ?? GetComponent<Renderer>();
			return m_Renderer;
		}
	}

	public Transform Transform 
	{
		get {
			m_Transform = m_Transform ?? GetComponent<Transform>();
			return m_Transform;
		}
	}

	public Vector3 Surface 
	{
		get {
			// The Surface marker is hidden on every read, but its position is still returned.
			m_Surface = m_Surface ?? Transform.Find("Surface");
			m_Surface.gameObject.SetActive(false);
			return m_Surface.position;
		}
	}

	protected Transform Container 
	{
		get {
			if (!m_Container) {
				m_Container = (new GameObject("Container")).transform;
				m_Container.parent = Transform;
			}
			return m_Container;
		}
	}

	protected Dictionary<Transform, SlimeLine> SlimeLinesByAnchor 
	{
		get {
			m_SlimeLinesByAnchor = m_SlimeLinesByAnchor ?? new Dictionary<Transform, SlimeLine>();
			return m_SlimeLinesByAnchor;
		}
	}

	void Update() {
		UpdatePulledSlime();
	}

	protected void CreateSlimeBall(ISplashSlime item) 
	{
		var positionOffset = RandomPositionOffset(item);
		var euler = EulerForPositionOffset(positionOffset);
		var position = Surface;
		position.x = item.Bounds.center.x + positionOffset;
		// Vector3.back is negative z, so the ball sits 10 units on the negative-z side of the
		// item's minimum bounds.
		position.z = (item.Bounds.min + Vector3.back * 10).z;
		// The speed is 0.66 times a random 0.7–1 of the item's velocity. The x part is then halved
		// and y is forced upward. Finally the vector is tilted about z by an angle tied to the
		// offset: an offset of 100 gives Euler (0, 0, -13).
		var velocity = SPLASH_STRENGTH * RandomVelocityAttenuation() * item.Velocity;
		velocity.x *= SPLASH_X_DAMPING;
		velocity.y = Mathf.Abs(velocity.y);
		velocity = Quaternion.Euler(euler) * velocity;
		CreateSlimeBall(position, velocity);
	}

	protected void CreateSlimeBall(Vector3 position, Vector3 velocity) 
	{
		var go = Parts.GetBall(position, Container);
		if (go) {
			var slimeBall = go.AddComponent<SlimeBall>();
			slimeBall.AnchorPoint = position;
			// Each splash ball gets its own free line, 160 units long. The ball's own script
			// handles it after this.
			slimeBall.SlimeLine = CreateSlimeLine(SPLASH_LINE_LENGTH);
			slimeBall.Velocity = velocity;
			slimeBall.Pool = Parts;
		}
	}

	protected SlimeLine CreateSlimeLine(float length) 
	{
		var go = Parts.GetLine(Vector3.zero, Container);
		if (go) {
			var line = go.AddComponent<SlimeLine>();
			line.FullLength = length;
			line.Pool = Parts;
			return line;
		}
		return null;
	}

	protected void UpdatePulledSlime() 
	{
		// Expired anchors are collected first, because removing keys while enumerating the
		// dictionary would throw.
		var expiredAnchors = new List<Transform>();
		foreach (var anchor in SlimeLinesByAnchor.Keys) {
			if (UpdateSlimeForAnchor(anchor)) {
				expiredAnchors.Add(anchor);
			}
		}
		foreach (var anchor in expiredAnchors) {
			SlimeLinesByAnchor.Remove(anchor);
		}
	}

	protected bool UpdateSlimeForAnchor(Transform anchor) 
	{
		var bounds = anchor.GetComponent<Renderer>().bounds;
		var line = SlimeLinesByAnchor[anchor];
		// Unity's null check makes a destroyed SlimeLine false. That happens after OnDoneSnapping,
		// so the anchor then counts as expired.
		if (line) {
			line.Active = true;
			line.PointB = bounds.center;
			line.Update();
			// CalculateSlimeLineIsSnapped keeps a snapped line snapped.
			line.IsSnapped = CalculateSlimeLineIsSnapped(line);
			return false;
		}
		return true;
	}

	protected void CreateSlimeLine(Transform anchor) 
	{
		// Each anchor gets at most one line. If the pool has no free line, the anchor is not
		// tracked.
		if (!SlimeLinesByAnchor.ContainsKey(anchor)) {
			var go = Parts.GetLine(Vector3.zero, Container);
			if (go) {
				var bounds = anchor.GetComponent<Renderer>().bounds;
				// A line can stretch to six anchor widths before it snaps.
				var fullLengthInWidths = 6;
				var line = go.AddComponent<SlimeLine>();
				line.Active = true;
				// PointA is pinned under the anchor's centre, half a width below the surface.
				// PointB follows the anchor.
				line.PointA = ClampedSlimeAnchorPosition(bounds.center, bounds.size.x);
				line.PointB = bounds.center;
				line.WidthA = bounds.size.x;
				line.WidthB = bounds.size.x;
				line.FullLength = bounds.size.x * fullLengthInWidths;
				line.Pool = Parts;
				line.Update();
				SlimeLinesByAnchor.Add(anchor, line);
			}
		}
	}

	protected bool CalculateSlimeLineIsSnapped(SlimeLine line) 
	{
		if (line.IsSnapped) return true;
		return (line.PointB - line.PointA).magnitude > line.FullLength;
	}

	protected Vector3 ClampedSlimeAnchorPosition(Vector3 position, float width) 
	{
		position.y = Surface.y - 0.5f * width;
		return position;
	}

	protected Vector3 EulerForPositionOffset(float offset) 
	{
		return SPLASH_SPREAD * offset * Vector3.back;
	}

	protected int NumSplashBallsForItem(ISplashSlime item) 
	{
		return Mathf.FloorToInt(item.Bounds.size.x / SPLASH_BALL_SPACING);
	}

	protected float RandomPositionOffset(ISplashSlime item) 
	{
		// The offset is a random fraction of the item's half-width, with its sign picked by
		// raising -1 to a random 0 or 1. The result lies in [-extents, extents].
		return item.Bounds.extents.x * UnityEngine.Random.value * Mathf.Pow(-1, UnityEngine.Random.Range(0, 2));
	}

	protected float RandomVelocityAttenuation() 
	{
		return UnityEngine.Random.Range(0.7f, 1f);
	}
}
