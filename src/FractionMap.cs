/*
 * Singleton table of relations between NPCFraction values, stored as a ScriptableObject. Instance
 * loads the FractionMap asset from Resources, or creates an empty one, and keeps the matrix square
 * with one row and one column per enum member.
 */
using System;
using UnityEngine;

public class FractionMap : ScriptableObject
{
    #region static
    static FractionMap instance;
    public static FractionMap Instance
    {
        get
        {
            if (instance == null)
            { instance = Resources.Load<FractionMap>("FractionMap"); }

            if (instance == null)
            { instance = CreateInstance<FractionMap>(); }

            int fractionsLength = Enum.GetNames(typeof(NPCFraction)).Length;

            // A size mismatch replaces the whole matrix with zeros and discards every stored
            // relation.
            if (instance.fractions == null || instance.fractions.GetLength(0) != fractionsLength)
            {
                instance.fractions = new int[fractionsLength, fractionsLength];
            }

            return instance;
        }
    }
    #endregion

    private FractionMap() { }

    public int[,] fractions;

    void Awake()
    {
    }

    public int GetRelation(NPCFraction a, NPCFraction b)
    {
        // Relations are directional: SetRelation(a, b) leaves the b-toward-a entry unchanged.
        return fractions[(int)a, (int)b];
    }

    public void SetRelation(NPCFraction a, NPCFraction b, int relation)
    {
        fractions[(int)a, (int)b] = relation;
    }
}
