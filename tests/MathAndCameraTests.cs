/*
 * Checks MathUtils formulas against known numbers, and ControlPointData against the transform it
 * is attached to, in both normal and virtual mode. It also checks the free cameras CamSmoothLookAt
 * and CamSmoothLookAtFromPos and the YUpBillboard component. Tests that build objects by hand call
 * EngineHost.Reset first so they start from an empty scene.
 */
using UnityEngine;
using Xunit;
using static TestUtil;

// Free cameras, billboard, road control points and maths.
public class MathAndCameraTests
{
	[Fact]
	public void MathUtilsGivesItsFormulas()
	{
		// GCD(12, 18) is 6, so LCM = 12 × 18 / 6 = 36.
		Assert.Equal(6, MathUtils.GCD(12, 18));
		Assert.Equal(36, MathUtils.LCM(12, 18));
		Assert.Equal(10f, MathUtils.Berp(0f, 10f, 1f), 4);
		Assert.Equal(5f, MathUtils.Hermite(0f, 10f, 0.5f), 4);
		Assert.Equal(0.15625f, MathUtils.Hermite2(0f, 10f, 0.25f), 4);
		// The expected value is 10·sin(0.5·π/2), so Sinerp at t = 0.5 gives about 7.07 here.
		Assert.Equal(10f * Mathf.Sin(Mathf.PI * 0.25f), MathUtils.Sinerp(0f, 10f, 0.5f), 4);
		Assert.Equal(3f, MathUtils.Sqrt(9f), 4);
	}

	[Fact]
	public void ControlPointFollowsItsTransformOrKeepsAnOffset()
	{
		EngineHost.Reset();
		GameObject parent = new GameObject("Road");
		parent.transform.position = new Vector3(10, 0, 0);
		GameObject go = new GameObject("CP");
		go.transform.parent = parent.transform;
		ControlPointInfo info = go.AddComponent<ControlPointInfo>();
		ControlPointData data = info.data;

		// The parent sits at x = 10, so local (0, 0, 5) moves the transform to world (10, 0, 5).
		data.localPosition = new Vector3(0, 0, 5);
		Assert.Equal(new Vector3(10, 0, 5), go.transform.position);
		// Setting world (0, 1, 0) under that parent gives local (-10, 1, 0).
		data.position = new Vector3(0, 1, 0);
		Assert.Equal(new Vector3(-10, 1, 0), go.transform.localPosition);

		// Once virtual, the data stops moving the transform. Its local values are measured from
		// the transform itself: local (0, 0, 2), turned 90° about y, becomes (2, 0, 0), and adding
		// the transform's (0, 1, 0) gives (2, 1, 0).
		data.isVirtual = true;
		go.transform.rotation = Quaternion.Euler(0, 90, 0);
		data.localPosition = new Vector3(0, 0, 2);
		Assert.Equal(new Vector3(-10, 1, 0), go.transform.localPosition);
		Near(new Vector3(2, 1, 0), data.position);
		data.rotation = Quaternion.identity;
		Assert.True(Quaternion.Angle(Quaternion.identity, data.rotation) < 0.01f);
		// A world identity rotation is -90° about y relative to the transform's +90°.
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, -90, 0), data.localRotation) < 0.01f);

		// With no transform, the world and local positions are the same value.
		ControlPointData loose = new ControlPointData();
		loose.position = new Vector3(1, 2, 3);
		Assert.Equal(new Vector3(1, 2, 3), loose.localPosition);
	}

	[Fact]
	public void CamSmoothLookAtMovesTurnsAndZooms()
	{
		EngineHost.Reset();
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(0, 0, 50);
		GameObject cam = new GameObject("Cam");
		Camera camera = cam.AddComponent<Camera>();
		camera.fieldOfView = 40f;
		CamSmoothLookAt look = cam.AddComponent<CamSmoothLookAt>();
		look.target = target.transform;

		// The Sideways axis moves the camera along x while it keeps aiming at the target.
		Input.SetAxis("Sideways", 1f);
		EngineHost.Run(2f);
		Assert.True(cam.transform.position.x > 1f);
		Assert.True(Vector3.Dot(cam.transform.forward, (target.transform.position - cam.transform.position).normalized) > 0.99f);

		Input.SetAxis("Sideways", 0f);
		Input.SetAxis("Mouse ScrollWheel", 10f);
		EngineHost.Run(3f);
		// Three seconds of scrolling each way leave the field of view at 10 and then at 60.
		Assert.Equal(10f, camera.fieldOfView, 1);
		Input.SetAxis("Mouse ScrollWheel", -10f);
		EngineHost.Run(3f);
		Assert.Equal(60f, camera.fieldOfView, 1);

		// Disabling the component puts back the 40° field of view set before it was added.
		look.enabled = false;
		Assert.Equal(40f, camera.fieldOfView);
	}

	[Fact]
	public void CamSmoothLookAtFromPosStaysBehindItsAnchorAndBillboardFacesAway()
	{
		EngineHost.Reset();
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(0, 0, 100);
		GameObject anchor = new GameObject("Anchor");
		GameObject cam = new GameObject("Cam");
		CamSmoothLookAtFromPos follow = cam.AddComponent<CamSmoothLookAtFromPos>();
		follow.pos = anchor.transform;
		follow.target = target.transform;
		EngineHost.Run(3f);
		Transform t = cam.transform;
		// With the anchor at the origin, the camera settles 2 m up and 10 m back along its own
		// forward, aimed at the target.
		Near(Vector3.up * 2f - t.forward * 10f, t.position);
		Assert.True(Vector3.Dot(t.forward, (target.transform.position - t.position).normalized) > 0.9999f);

		GameObject board = new GameObject("Board");
		board.transform.position = new Vector3(0, 5, 10);
		YUpBillboard billboard = board.AddComponent<YUpBillboard>();
		billboard.m_Camera = cam.transform;
		EngineHost.Frame();
		// The board faces away from the camera along +z and stays upright: its up vector has no x
		// or z part.
		Assert.True(Vector3.Dot(board.transform.forward, Vector3.forward) > 0.999f);
		Assert.Equal(0f, board.transform.up.x + board.transform.up.z, 3);
	}
}
