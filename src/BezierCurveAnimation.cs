/*
 * Moves this object along a closed loop of four quadratic Bezier curves around center. The loop is
 * built on a diamond of points to the left of, below, right of and above center. t runs from 0 to
 * 4, and each whole unit of t is one curve. When animateOnTime is set, t advances by speed per
 * second. The diamond is rebuilt whenever center moves, so width and height are read only then and
 * in Start.
 */
using UnityEngine;

public class BezierCurveAnimation : MonoBehaviour {

	[Range(0, 4)]
	public float t;
	private int curveNb;
	private Vector2[] _points;

	public Transform center;
	public float height;
	public float width;
	public float speed = 2;

	public float factor;

	public bool animateOnTime;

	private Vector3 _lastCenterPosition;

	// Use this for initialization
	void Start () {
		_lastCenterPosition = center.position;
		_points = new Vector2[4];
		_points[0] = center.position - new Vector3(width / 2, 0, 0);
		_points[1] = center.position - new Vector3(0, height / 2, 0);
		_points[2] = center.position + new Vector3(width / 2, 0, 0);
		_points[3] = center.position + new Vector3(0, height / 2, 0);
	}
	
	// Update is called once per frame
	void Update () {
		if (_lastCenterPosition != center.position) {
			_lastCenterPosition = center.position;
			_points[0] = center.position - new Vector3(width / 2, 0, 0);
			_points[1] = center.position - new Vector3(0, height / 2, 0);
			_points[2] = center.position + new Vector3(width / 2, 0, 0);
			_points[3] = center.position + new Vector3(0, height / 2, 0);
		}

		// Mirroring a negative t and taking it modulo 4 keeps t in [0, 4). For example, t = 2.5
		// selects curve 2, running from the right point to the top point at local time 0.5. Curve
		// 3 wraps back to point 0.
		t = Mathf.Abs(t);

		if (animateOnTime)
			t += Time.deltaTime * speed;

		t = t % 4f;

		curveNb= Mathf.FloorToInt(t);

		transform.position = GetBezierPoint(_points[curveNb], _points[curveNb + 1 == 4 ? 0 : curveNb + 1], t - curveNb);

		Debug.DrawLine(_points[0], _points[1]);
		Debug.DrawLine(_points[1], _points[2]);
		Debug.DrawLine(_points[2], _points[3]);
		Debug.DrawLine(_points[3], _points[0]);
	}

	private Vector3 GetBezierPoint(Vector2 startPoint, Vector2 endPoint, float BezierTime)
	{
		Vector2 middle = startPoint.Middle(endPoint);
		Vector2 offset = middle - (Vector2)center.position;
		offset.Normalize();
		// The control point is moved factor world units away from center along the normalized
		// offset, so factor sets how far each curve bulges out from the diamond's edge.
		middle = middle + offset * factor;
		Debug.DrawLine(middle, center.position);
		float xPoint = (1-BezierTime) * (1-BezierTime) * startPoint.x + 2 * BezierTime * (1-BezierTime) * middle.x + BezierTime * BezierTime * endPoint.x;
		float yPoint = (1-BezierTime) * (1-BezierTime) * startPoint.y + 2 * BezierTime * (1-BezierTime) * middle.y + BezierTime * BezierTime * endPoint.y;

		return new Vector3(xPoint, yPoint, 0);
	}
}
