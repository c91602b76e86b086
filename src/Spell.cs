/*
 * Empty serializable component with no fields or behaviour.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Spell : MonoBehaviour
{

}
