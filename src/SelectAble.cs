/*
 * Flag that Factory clears on a new unit until both gates close.
 */
using UnityEngine;

public class SelectAble : MonoBehaviour
{
    public bool CanBeSelectable = true;
}
