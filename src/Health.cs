using UnityEngine;

/// <summary>
/// Every part of a unit carries its own Health, and they all share one pool through Healths.
/// </summary>
public class Health : MonoBehaviour
{
    public GameObject DeathObject;
    public int MaxHealth = 100;
    public bool Top = true;
    public Health[] Healths;
    public int currentHealth;

    void Start()
    {
        Healths = transform.root.gameObject.GetComponentsInChildren<Health>(); //because the HealthCheck Script is applied to multiple objects composing objects.
        for (int j = 0; j < Healths.Length; j++)
        {
            // Each part gets this part's MaxHealth, so they all start at the same value.
            Healths[j].currentHealth = MaxHealth;
        }
    }

    public void Damage(int amount)
    {
        for (int j = 0; j < Healths.Length; j++)
        {
            // Damage to any part is taken off every part, so the whole unit loses health together.
            Healths[j].currentHealth -= amount;
        }

        if (currentHealth <= 0)
        {

            if(DeathObject != null)
            {
                Instantiate(DeathObject, transform.root.position, Quaternion.identity);
            }

            if(transform.root.GetComponentInChildren<Thumper>() != null)
            {
                Thumper ThumperInst = transform.root.GetComponentInChildren<Thumper>();
                // Hands the unit's Thumper's lerps back before destroying it, so they do not keep running
                // against a destroyed object.
                ValdeVan.Lerp.Return(ThumperInst.TargetRefreshLerp, false);
                ValdeVan.Lerp.Return(ThumperInst.FireLerp, false);
                ValdeVan.Lerp.Return(ThumperInst.BarrelRecoilLerp, false);
                ValdeVan.Lerp.Return(ThumperInst.BarrelRecoilLerp2, false);
            }
            // Destroys the whole unit from its root, not just the part that was hit.
            Destroy(gameObject.transform.root.gameObject);
        }
    }
}
