/*
 * CinimaTrigger looks up this component to find the quest it completes.
 */
using UnityEngine;

public class CinimaJob : MonoBehaviour
{

}
