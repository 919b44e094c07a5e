/*
 * Places the camera each LateUpdate behind and above a player car, using the car's road direction,
 * normal and lateral position, and aims it at a point near the car. During the car's end mode, a
 * small state machine instead flies the camera to a boss, brings it back and then orbits the car.
 * SetTarget supplies the car and snaps the view, and SetBossTransform supplies the boss.
 * ComputeCamera builds a look-at point c and a camera position p in layered steps, then may roll
 * the camera for the stable-horizon effect.
 */
using UnityEngine;
using System;

//* This class must be attached to a main game camera, it smoothly follows and looks at a target, managing the dynamic movements
//* of the camera based on gameplay cues.

[AddComponentMenu("Crazy Cars/Camera/Smooth Follow")]
public class CamSmoothFollow : MonoBehaviour {

	/// <summary>
	/// Stable-horizon tuning is static, so every instance shares it; only the THRESHOLD mode reads
	/// the threshold and delay values.
	/// </summary>
	public static StableHorizonType s_stableHType = StableHorizonType.THRESHOLD;
	public static float s_fStableHSensibility = 1.0f;
	public static float s_fStableHThreshold = 0.125f;
	public static float s_fStableHDelay = 0.65f;
	
	Transform target;
	FF_CarGameplay m_playerCar = null;
	
	public bool m_bCutScenePlaying;
	public Vector3 targetOffset = Vector3.up;
	public float distance = 5.0f;
	public float height = 2.0f;
	public float rotationDamping = 3.0f;

	public float m_fVibrationMagnitude = 0.0f;
	
	Vector3 m_v3CurrentTargetDir = Vector3.forward;
	
	public float m_fBoostDistCoef = 0.4f; // 40% of distance
	public float m_fBoostHeightCoef = 0.1f;
	
	public bool m_bIsStableHorizonActivated = false;
	public float m_fGyroH = 0.0f;
	private float m_fCamRotarionZ = 0.0f;
	
	private bool m_bFollowGyro = false;
	private float m_fFollowStartTime = 0.0f;
	
	/// <summary>
	/// These coefficients are copied from the config once, when the component is constructed, so
	/// later config changes do not reach an existing camera.
	/// </summary>
	private float m_fPosLateralCoef = GameSingleton.Instance.config.camPosLateralRoadCoef;
	private float m_fPosFlyingHeightCoef = GameSingleton.Instance.config.camPosFlyingHeightCoef;
	private float m_fPosDistanceHeightCoef = GameSingleton.Instance.config.camPosDistanceHeightCoef;
	private float m_fPosFrontalBendCoef = GameSingleton.Instance.config.camPosFrontalBendCoef;
	private float m_fPosLateralBendCoef = GameSingleton.Instance.config.camPosLateralBendCoef;
	
	private float m_fTargetLateralCoef = GameSingleton.Instance.config.camTargetLateralRoadCoef;
	private float m_fTargetFlyingHeightCoef = GameSingleton.Instance.config.camTargetFlyingHeightCoef;
	
	public bool m_bIsBoosting = false;
	private Vector3 m_v3BoostDirection;
	private float m_fBoostCoef = 0.0f;
	public float m_fCarVelocityY = 0.0f;
	private float m_fCamVelocityY = 0.0f;
	private float m_fDeltaVelocityY = 0.0f;
	
	private float m_fFrontalBendSpring = 0.0f;
	private float m_fLateralBendSpring = 0.0f;
	
	private enum EndModeState {ZOOM_IN, ESCAPE, ZOOM_OUT, TURN_AROUND, DESTROY}; 
	/// <summary>
	/// Phases advance ZOOM_IN, ESCAPE (skipped on the last conflict), ZOOM_OUT, then TURN_AROUND,
	/// which never exits.
	/// </summary>
	private EndModeState m_endModeState = EndModeState.ZOOM_IN;
	
	private float m_fEndModeStartTime = 0.0f;
	private Vector3	m_vEndModeCamPos = Vector3.zero;

	Transform m_bossTr = null;
	bool m_bIsTheLastConflict = false;
	
	public Vector3	m_v3RewardFixedCamRelativePos = Vector3.zero;

	/// <summary>
	/// The phase ratio is derived from this counter, which ComputeCamera advances by Time.deltaTime
	/// on each end-mode frame.
	/// </summary>
	public void ResetEndModeStartTime() //call it after overlay fade out
	{
		m_fEndModeStartTime = 0.0f;
	}
	
	/// <summary>
	/// Runs in Update so that it happens before this frame's camera computation in LateUpdate.
	/// </summary>
	void Update()
	{
		if ( GameContext.USE_NO_JERKS )
		{
			FF_InterpolateMove.ComputeRatioTime();
		}
	}

	void LateUpdate () {
		
		if ( m_bCutScenePlaying == true || enabled == false)
			return;

		ComputeCamera(Time.deltaTime);
	}

	/// <summary>
	/// Requires a CZCamera on the same object. Passing 1.0 as the delta makes the direction Slerp
	/// factor equal rotationDamping (3.0 by default), which clamps to 1, so the view snaps to the
	/// car at once instead of swinging in.
	/// </summary>
	public void SetTarget(Transform tgt, FF_CarGameplay playerCar)
	{
		target = tgt;
		m_playerCar = playerCar;
		
		CZCamera zcam = GetComponent<CZCamera>();
		distance = zcam.lowSpeedDistance[0];
		height = zcam.lowSpeedHeight[0];
		
		ComputeCamera(1.0f);	
	}
	
	public void SetBossTransform(Transform bossTr)
	{
		m_bossTr = bossTr;
		// The last-conflict flag makes ZOOM_IN go straight to ZOOM_OUT.
		m_bIsTheLastConflict = GameSingleton.Instance.context.selectedConflict == 9;
	}

	public void ComputeCamera(float deltatime) {
		
		// m_playerCar is dereferenced without a check, so SetTarget must already have supplied a
		// car.
		if ( !target )
			return;
		
		if ( m_playerCar.DynRoad == null )
			return;

		Vector3 pos = target.position;
		Transform camTr = transform;

		Vector3 c = pos + targetOffset; // camera target position
		
		Vector3 p = c; // position
		
		Vector3 smoothVel = m_playerCar.kinematicVelocity; // velocity opposite to car motion direction due to friction
		
		// Velocity only bends the view direction when at least 1 unit of it lies along the car's
		// forward axis; otherwise the car's facing alone is used.
		if (Vector3.Dot(smoothVel, target.forward) < 1.0) smoothVel = Vector3.zero;
		
		Vector3 targetDir;
		if ( m_playerCar.isFlying )
		{
			targetDir = m_playerCar.DynRoad.currentWorldRoadDirection;
		}
		else
		{
			targetDir = (target.forward + smoothVel).normalized;
		}
		
		// The Slerp smooths the view direction, but the bend springs and the vertical velocity
		// smoothing below always use Time.deltaTime, whatever argument is passed.
		m_v3CurrentTargetDir = Vector3.Slerp(m_v3CurrentTargetDir, targetDir, rotationDamping * deltatime);

		float flyingHeight = m_playerCar.FlyingHeight;
		float flyingHratio = flyingHeight / m_playerCar.FlyingHeightMax;
		float flyingRefThr = 0.3f;
		// This scales the lateral offsets from 0.3 on the ground to 1.0 at maximum flying height;
		// at half height it is 0.3 + 0.5 * 0.7 = 0.65.
		float flyingHCoef = flyingRefThr + flyingHratio * (1.0f - flyingRefThr);
		
		float flyingFrontalBend = m_playerCar.FlyingFrontalBend * m_fPosFrontalBendCoef;
		float flyingLateralBend = m_playerCar.FlyingLateralBend * m_fPosLateralBendCoef;
		
		m_fFrontalBendSpring = Mathf.Lerp(m_fFrontalBendSpring, flyingFrontalBend, Time.deltaTime * 2.0f);
		m_fLateralBendSpring = Mathf.Lerp(m_fLateralBendSpring, flyingLateralBend, Time.deltaTime * 2.0f);
		
		// The look-at point rises by half the height, drops as the car flies higher, and shifts
		// opposite to the car's lateral road position.
		c += m_playerCar.DynRoad.m_v3CurrentWorldRoadNormal * (height * 0.5f - flyingHeight * m_fTargetFlyingHeightCoef);
		c -= m_playerCar.DynRoad.m_v3CurrentWorldRoadRightDir * (m_playerCar.DynRoad.m_fLateralRoadPos * m_fTargetLateralCoef * flyingHCoef);

		// The camera backs off along the smoothed direction, farther as the car flies higher, then
		// takes the lateral and bend offsets.
		p -= m_v3CurrentTargetDir * (distance + flyingHeight * m_fPosDistanceHeightCoef);
		p -= m_playerCar.DynRoad.m_v3CurrentWorldRoadRightDir * (m_playerCar.DynRoad.m_fLateralRoadPos * m_fPosLateralCoef * flyingHCoef + m_fLateralBendSpring);
		p -= m_playerCar.DynRoad.m_v3CurrentWorldRoadNormal * (flyingHeight * m_fPosFlyingHeightCoef + m_fFrontalBendSpring);
		
		// The camera's vertical velocity trails the car's. If the car's vertical velocity jumps
		// from 0 to 10, deltaV starts near -10, so the camera briefly sits up to 1.5 lower and
		// then recovers.
		m_fCamVelocityY = Mathf.Lerp(m_fCamVelocityY, m_fCarVelocityY, Time.deltaTime * 5.0f);
		float deltaV = m_fCamVelocityY - m_fCarVelocityY;
		m_fDeltaVelocityY = Mathf.Lerp(m_fDeltaVelocityY, deltaV, Time.deltaTime * 5.0f);
		
		p.y += height + m_fDeltaVelocityY * 0.15f;

		if (m_playerCar.m_bIsInEndMode == true)
		{
			// The ratio stays 1 once a phase's time exceeds its duration.
			float	ratio = 1.0f; // so it will show the boss before end
			
			switch (m_endModeState)
			{
				case (EndModeState.ZOOM_IN) :
					if (m_fEndModeStartTime < GameSingleton.Instance.config.bossDelayBeforeEscape)
					{
						ratio = m_fEndModeStartTime / GameSingleton.Instance.config.bossDelayBeforeEscape;
					}
					if (m_bossTr!=null)
					{
						// The sine eases the approach. Above 0.9, the boss side offset shrinks; at
						// fratio 0.95, InverseLerp gives 0.5, so the offset is 10 * 0.7 = 7, and
						// at fratio 1 it is 4.
						float	fratio = Mathf.Sin(ratio * Mathf.PI * 0.5f);
						
						float	bossRelLateralX = 10.0f;
						
						float	limiter = 0.9f;
						
						if (fratio > limiter)
						{
							float normal = Mathf.InverseLerp(1.0f, limiter, fratio);
							bossRelLateralX *= (0.4f + normal * 0.6f);
						}
						
						// The camera moves the fraction fratio toward a point beside and ahead of
						// the boss, and is stored so that ESCAPE and ZOOM_OUT can reuse it.
						Vector3	newPos = m_bossTr.position + m_bossTr.TransformDirection(bossRelLateralX, 2.0f , 13.0f) - p;
						Vector3 newVec = newPos * fratio;
						
						p += newVec;
							
						c = m_bossTr.position + m_bossTr.TransformDirection(0.0f, -1.0f , 8.0f);
						
						m_vEndModeCamPos = p;
					}
					
					// After fully arriving, ZOOM_IN waits until the car signals a click after
					// winning.
					if (ratio == 1.0f)
					{
						if (m_playerCar.m_bWaitForUserClickAfterWinBoss)
						{
							m_endModeState = m_bIsTheLastConflict ? EndModeState.ZOOM_OUT : EndModeState.ESCAPE;// go go go
							m_fEndModeStartTime = 0.0f;
						}
					}
					break;
				case (EndModeState.ESCAPE) :
					// The time is doubled, so this phase lasts half of bossDelayAfterEscape.
					if (m_fEndModeStartTime * 2.0f < GameSingleton.Instance.config.bossDelayAfterEscape)
					{
						ratio = m_fEndModeStartTime * 2.0f / GameSingleton.Instance.config.bossDelayAfterEscape;
					}
					
					if (m_bossTr!=null)
					{
						p = m_vEndModeCamPos;
						
						c = m_bossTr.position;
					}
					
					if (ratio == 1.0f)
					{
						m_endModeState = EndModeState.ZOOM_OUT;
						m_fEndModeStartTime = 0.0f;
					}
					break;
				case (EndModeState.ZOOM_OUT) :
					if (m_fEndModeStartTime * 2.0f < GameSingleton.Instance.config.bossDelayAfterEscape)
					{
						ratio = m_fEndModeStartTime * 2.0f / GameSingleton.Instance.config.bossDelayAfterEscape;
					}
					
					if (m_bossTr!=null)
					{
						float	fratio = Mathf.Sin(ratio * Mathf.PI * 0.5f);
						
						// Blends from the stored boss view back to the normal follow position and
						// target.
						p = Vector3.Lerp(m_vEndModeCamPos, p, fratio);
						
						c = Vector3.Lerp(m_bossTr.position, c, fratio);
					}
					
					if (ratio == 1.0f)
					{
						m_endModeState = EndModeState.TURN_AROUND;
						m_fEndModeStartTime = 0.0f;
					}
					break;
				
				case (EndModeState.TURN_AROUND) :
					if (m_fEndModeStartTime < GameSingleton.Instance.config.bossDelayAfterEscape)
					{
						ratio = Mathf.Clamp01(m_fEndModeStartTime / GameSingleton.Instance.config.bossDelayAfterEscape);
					}
					
					Vector3 relPos = Vector3.zero;
					
					// With no fixed reward offset, the camera orbits the car at radius 5,
					// completing one turn in about 2π / 0.2 ≈ 31.4 s.
					if (m_v3RewardFixedCamRelativePos != Vector3.zero)
					{
						relPos += target.TransformDirection( -m_v3RewardFixedCamRelativePos );
					}
					else
					{
						relPos += target.forward * Mathf.Cos(m_fEndModeStartTime * 0.2f);
						relPos += target.right * Mathf.Sin(m_fEndModeStartTime * 0.2f);
					}
					
					relPos *= 5.0f;
					
					relPos += Vector3.up * (height * 0.5f);
					
					relPos.y -= height * 0.5f;
					
					float	fratio2 = Mathf.Sin(ratio * Mathf.PI * 0.5f);
					p = Vector3.Slerp(p, c - relPos, fratio2);
					break;
				
				case (EndModeState.DESTROY) :
					// DESTROY sends the camera back to ESCAPE on its next frame.
					m_endModeState = EndModeState.ESCAPE;
					break;
			}

			m_fEndModeStartTime += Time.deltaTime;
		}
		else if (m_fVibrationMagnitude > 0.0f && Time.timeScale > 0.0f)
		{
			// Rotating (0, 0, m) by a random rotation gives an offset of length m in a random
			// direction; it is skipped while the game is paused.
			Quaternion	q = UnityEngine.Random.rotation;
			
			Vector3	vecEuler = new Vector3(0.0f,0.0f,m_fVibrationMagnitude);
			
			p += q * vecEuler;
		}

		camTr.position = p;
		
		camTr.LookAt(c, Vector3.up);
		
		// Compute stable horizon effect

		if ( m_bIsStableHorizonActivated == true )
		{
			// The roll is only recomputed while the gyro value or the current roll is non-zero.
			if ( m_fGyroH != 0.0f || m_fCamRotarionZ != 0.0f )
			{
				float gyroDiff = 0.0f;
				float lerpvalue = 0.0f;
				
				switch ( s_stableHType )
				{
				case StableHorizonType.NONE:
					m_fCamRotarionZ = 0.0f;
					break;
					
				case StableHorizonType.DIRECT:
					
					lerpvalue = 60.0f * s_fStableHSensibility;
					
					m_fCamRotarionZ = Mathf.Lerp(m_fCamRotarionZ, m_fGyroH, Time.deltaTime * lerpvalue);
					break;
					
				case StableHorizonType.CONTINOUS:	
					
					gyroDiff = Mathf.Abs(m_fGyroH - m_fCamRotarionZ);
					
					// The follow rate grows with the gap; a gap of 0.5 gives about halfway between
					// 0.01 and 60 times the sensibility.
					lerpvalue = Mathf.Lerp(0.01f, 60.0f * s_fStableHSensibility, gyroDiff);
					
					m_fCamRotarionZ = Mathf.Lerp(m_fCamRotarionZ, m_fGyroH, Time.deltaTime * lerpvalue);
					
					break;
					
				case StableHorizonType.THRESHOLD:
				
					gyroDiff = Mathf.Abs(m_fGyroH - m_fCamRotarionZ);
					
					// Following starts only when the gap exceeds the threshold (0.125 by default).
					// The rate then ramps from 0 to its maximum over s_fStableHDelay seconds, and
					// following stops after 1 s once the gap is below 0.001.
					if (gyroDiff > s_fStableHThreshold && !m_bFollowGyro)
					{
						m_bFollowGyro = true;	
						
						m_fFollowStartTime = Time.time;
					}
					 
					if (m_bFollowGyro)
					{
						float	dt = Time.time - m_fFollowStartTime;
						
						float 	dtmax = s_fStableHDelay;
						
						lerpvalue = Mathf.Lerp(0.0f, 10.0f * s_fStableHSensibility, dt / dtmax);
						
						m_fCamRotarionZ = Mathf.Lerp(m_fCamRotarionZ, m_fGyroH, Time.deltaTime * lerpvalue);
						
						gyroDiff = Mathf.Abs(m_fGyroH - m_fCamRotarionZ);
						
						if ((dt > 1.0f) && (gyroDiff < 0.001f))
						{
							m_bFollowGyro = false;
						}
					}
					
					break;
				}
			}
			
			// Applied after LookAt, which resets the rotation each frame, so the roll does not
			// accumulate; a value of 1 rolls 90 degrees.
			camTr.localRotation *= Quaternion.Euler(0.0f, 0.0f, m_fCamRotarionZ * 90.0f);
		}

		if (m_playerCar != null)
		{
			// Called after the camera transform is final, so the reticles use this frame's view.
			m_playerCar.UpdateReticles();
		}
	}
}
