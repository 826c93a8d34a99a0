/*
 * Declares an empty MonoBehaviour named PostBuild with no fields or behavior.
 */
using UnityEngine;

public class PostBuild : MonoBehaviour
{
   
}
