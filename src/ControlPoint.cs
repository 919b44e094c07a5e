using UnityEngine;

/// <summary>
/// Virtual points keep an offset in the linked transform's space instead of moving that transform.
/// </summary>
[System.Serializable]
public class ControlPointData
{
	/// <summary>
	/// Is control point virutal ?
	/// if true, control point is not linked to any gameobject
	/// The data only exist with this script's parameters
	/// </summary>
	[HideInInspector]
	public bool isVirtual;
	
	/// <summary>
	/// The transform representing control point, only set this value
	/// if the component is used by the editor (for AddControlPointAfter/Before)
	/// </summary>
	[HideInInspector]
	public Transform controlTransform;
	
	public float width = 40f;
	
	public float wallHeight = 50;
	
	[SerializeField]
	Vector3 m_localPosition = Vector3.zero;
	public Vector3 localPosition
	{
		get
		{
			// Virtual points return the stored offset, which is relative to controlTransform
			// rather than to its parent.
			if( !isVirtual && controlTransform != null ) return controlTransform.localPosition;
			else return m_localPosition;
		}
		set
		{
			if( !isVirtual && controlTransform != null ) controlTransform.localPosition = value;
			else m_localPosition = value;
		}
	}
	
	[SerializeField]
	Quaternion m_localRotation = Quaternion.identity;
	public Quaternion localRotation
	{
		get
		{
			if( !isVirtual && controlTransform != null ) return controlTransform.localRotation;
			else return m_localRotation;
		}
		set
		{
			if( !isVirtual && controlTransform != null ) controlTransform.localRotation = value;
			else m_localRotation = value;
		}
	}
	
	public Vector3 position
	{
		get
		{
			// Without a linked transform, the stored local values also serve as world values.
			if( controlTransform == null ) return m_localPosition;
			
			if( !isVirtual ){
				return controlTransform.position;
			}
			else{
				return controlTransform.TransformPoint(m_localPosition);
			}
		}
		set
		{
			if( controlTransform == null ) {
				m_localPosition = value;
				return;
			}
			
			if( !isVirtual ) {
				controlTransform.position = value;
			}
			else{
				m_localPosition = controlTransform.InverseTransformPoint(value);
			}
		}
	}
	
	public Quaternion rotation
	{
		get
		{
			if( controlTransform == null ) return m_localRotation;
			
			if( !isVirtual ){
				return controlTransform.rotation;
			}
			else{
				return controlTransform.rotation * m_localRotation;
			}
		}
		set
		{
			if( controlTransform == null ) 
			{		
				m_localRotation = value;
				return;
			}
			
			if( !isVirtual ){
				controlTransform.rotation = value;
			}
			else{
				// Stored this way so that the getter's controlTransform.rotation * m_localRotation
				// gives back value.
				m_localRotation = Quaternion.Inverse( controlTransform.rotation ) * value;
			}
		}
	}
}

/// <summary>
/// Store any information on a control point
/// Should only be stored on a empty gameobject
/// The data is linked to this object's transform on Awake
/// </summary>
[AddComponentMenu( "Crazy Cars/Road/Control Point" )]
[ExecuteInEditMode]
public class ControlPointInfo : MonoBehaviour
{
	public ControlPointData data = new ControlPointData();

	/// <summary>
	/// This also runs in edit mode, so the data follows this transform. Until the link is set,
	/// getters return the stored fields.
	/// </summary>
	private void Awake()
	{
		SynchronizeData();
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Vector3 pos = transform.position;
		Vector3 opos = pos;
		// Half the width goes on each side. A width of 40 draws a 40 unit line, 20 each way along
		// transform.right.
		Vector3 right = transform.right * data.width * 0.5f;
		Gizmos.DrawSphere( pos, 2 );
		pos += right;
		opos -= right;
		
		Gizmos.DrawLine( pos, opos );
	}

	public void SynchronizeData()
	{
		data.controlTransform = transform;
	}
}
