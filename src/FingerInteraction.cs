using UnityEngine;
using DG.Tweening;

public class FingerInteraction : MonoBehaviour
{
    [SerializeField]
    private float m_ShieldDuration = 2.0f;

    [SerializeField]
    private GameObject m_ShieldGo;

    private Character m_Character;

    Vector3 m_OriginalLocalScale;

    void Awake()
    {
        m_OriginalLocalScale = transform.localScale;
        m_Character = this.GetComponentInParent<Character>();
        // Shield starts hidden; m_ShieldGo must be assigned or Awake throws.
        m_ShieldGo.SetActive(false);
    }

    /// <summary>
    /// While the shield is down, damage lowers this character's health and raises the shield for
    /// m_ShieldDuration seconds; while it is up, damage is ignored.
    /// </summary>
    public void TakeDamage(Character attacker, float damage)
    {
        if (m_ShieldGo.activeSelf)
            return;
        m_Character.Health -= damage;
        m_ShieldGo.SetActive(true);
        float timer = 0;
        DOTween.To(() => timer, x => timer = x, m_ShieldDuration, m_ShieldDuration).OnComplete(() => m_ShieldGo.SetActive(false));
    }

	void Update ()
	{
		if (transform.parent != null && Camera.main != null) 
		{
			var distance = Vector3.Distance (transform.parent.position, Camera.main.transform.position);
			// Double the Finger factor: 20 units from the camera gives scale 1.
			transform.localScale = Vector3.one * distance * 0.05f;
			transform.Rotate(0, 7f, 0);
		}
	}
}
