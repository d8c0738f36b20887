/*
 * Lets the renderers under this object's parent sample light probes from a point shifted into a
 * road module's prefab space. Start creates an anchor at the collider's bounds center, puts it
 * under one shared holder and makes it the probeAnchor of every renderer below the parent, or
 * below this object if it has no parent. Entering a trigger tagged RoadLPFix records that module's
 * scene transform and its prefab's position, and from then on Update keeps the anchor in place.
 */
using UnityEngine;

public class LightProbeFix : MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share it; the first Awake creates it and every anchor is parented
	/// under it.
	/// </summary>
	private static Transform m_anchorParentsTransform = null;
	private GameObject m_lightProbeAnchor;

	public Collider collider
	{
		get
		{
			if (m_collider == null)
			{
				m_collider = GetComponent<Collider>();
			}

			return m_collider;
		}
	}

	private void OnDestroy()
	{
		Destroy(m_lightProbeAnchor);
	}

	private void Awake()
	{
		initialized = false;

		if (m_anchorParentsTransform == null)
		{
			m_anchorParentsTransform = new GameObject().transform;
			m_anchorParentsTransform.name = "AnchorParents";
			m_anchorParentsTransform.transform.position = Vector3.zero;
		}
	}

	private void Update()
	{
		if (initialized)
		{
			// Maps the bounds center from the module's scene position to the prefab's position;
			// center (10,0,105), module at (0,0,100) and prefab at (0,0,0) give (10,0,5).
			m_lightProbeAnchor.transform.position = collider.bounds.center - m_moduleTransform.position + modulePosition;
		}
	}

	private void Start()
	{
		if (m_lightProbeAnchor != null)
		{
			Destroy(m_lightProbeAnchor);
		}

		// Create the anchor 
		m_lightProbeAnchor = new GameObject();

		Transform t = transform;
		if (t.parent != null)
			t = t.parent;

		m_lightProbeAnchor.name = t.name + " LightProbeAnchor";
		m_lightProbeAnchor.transform.position = collider.bounds.center;
		m_lightProbeAnchor.transform.parent = m_anchorParentsTransform.transform;

		// Assign probe anchor for all renderers in the component chunk
		Renderer[] rendererList = t.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in rendererList)
		{
			renderer.probeAnchor = m_lightProbeAnchor.transform;
		}
	}
	private Vector3 initialCarPos;
	public Vector3 shadowOffset;
	private Vector3 modulePosition;
	private Transform m_moduleTransform;
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag.Equals("RoadLPFix", System.StringComparison.OrdinalIgnoreCase))
		{
			if (!initialized)
			{
				initialized = true;
			}

			GameObject go = PrefabsList.instance.GetModuleByName(other.transform.parent.name.Replace("(Clone)", string.Empty));
			modulePosition = go.transform.position;
			m_moduleTransform = other.transform.parent;

		}
	}
	private bool initialized = false;
	private Collider m_collider;
}
