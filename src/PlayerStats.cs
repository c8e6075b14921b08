/*
 * Holds the player's power and checks each frame for a win, publishing itself through
 * StaticHelper.PlayerData so other scripts can read and change PlayersPower.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour
{
    public float PlayersPower = 500f;
    public bool Won;
    public Text Text1;
    public Text Text2;
    GameObject[] EnemyUnits;
    ValdeVan.LerpS Text2Lerp;

    void Start()
    {
        StaticHelper.PlayerData = this;
        // Enemies are collected only once here, so only units tagged at start count toward
        // winning.
        EnemyUnits = GameObject.FindGameObjectsWithTag("EnemyUnit");
        Text2Lerp = ValdeVan.Lerp.ReserveS();
    }


    void Update()
    {
        if(!Won)
        {
            Won = true;

            // Destroyed objects compare equal to null in Unity; any surviving enemy clears Won,
            // and setting j to 1000000 ends the loop early.
            for (int j = 0; j < EnemyUnits.Length; j++)
            {
                if(EnemyUnits[j] != null)
                {
                    Won = false;
                    j = 1000000;
                }
            }

            if(Won)
            {
                // Won stays true afterwards, so this runs once; its callback starts the thank-you
                // text.
                ValdeVan.Lerp.String("", "YOU WON!", 1, (x) => { Text1.text = x; }, true, new char[] { }, false, ValdeVan.LerpS.TypeOfSampling.FromStrings,
                    () => { StartLastTextLerp(); });
            }
        }
    }

    void StartLastTextLerp()
    {
        ValdeVan.Lerp.Insert(Text2Lerp);
        ValdeVan.Lerp.String("XXXnXXXoXXXoXXXlXXXnXX", "Thank you for playing.", 2.5f, (x) => { Text2.text = x; }, false, new char[] { }, true, ValdeVan.LerpS.TypeOfSampling.FromStrings, null);
    }
}
