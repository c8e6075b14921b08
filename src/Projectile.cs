using UnityEngine;

public class Projectile : MonoBehaviour
{
    public int DamageDone = 15;
    public float Force = 100f;
    public LayerMask All;

    private Vector3 OldPostion;
    private RaycastHit Hit;
    private ValdeVan.LerpV KillLerp;
    private bool IsGoing = true;

    void Start()
    {
        OldPostion = transform.position;
        // Moves the projectile Force units back along its forward axis over 0.75 s, which is 100
        // units with the default Force.
        ValdeVan.Lerp.Start(transform.position, transform.position - transform.forward * Force, 0.75f, (Vector3 x) =>
        {
            transform.position = x;
        });
        // Reserved here and returned in Kill; the projectile is destroyed 0.85 s after this lerp
        // starts.
        KillLerp = ValdeVan.Lerp.ReserveV();
        ValdeVan.Lerp.InsertAndStart(KillLerp, () =>
        {
            ValdeVan.Lerp.Trigger(0.85f, () =>
            {
                Kill();
            });
        });
    }

    void Update()
    {
        if (IsGoing)
        {
            // Casting from last frame's position to the current one catches colliders crossed
            // between frames.
            if (Physics.Linecast(OldPostion, transform.position, out Hit, All, QueryTriggerInteraction.Ignore))
            {
                // On a PlayerUnit hit, the code casts again from the hit point onward, so player
                // units are passed through.
                if (Hit.collider.tag != "PlayerUnit")
                {
                    IsGoing = false;
                    gameObject.SetActive(false);
                    if (Hit.collider.GetComponent<Health>() != null)
                    {
                        Hit.collider.GetComponent<Health>().Damage(DamageDone);
                    }
                }
                else if (Physics.Linecast(Hit.point, transform.position, out Hit, All, QueryTriggerInteraction.Ignore))
                {
                    IsGoing = false;
                    gameObject.SetActive(false);
                    if (Hit.collider.GetComponent<Health>() != null)
                    {
                        Hit.collider.GetComponent<Health>().Damage(DamageDone);
                    }
                }
            }
            OldPostion = transform.position;
        }
    }

    private void Kill()
    {
        ValdeVan.Lerp.Return(KillLerp, false);
        Destroy(gameObject);
    }
}
