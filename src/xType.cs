/*
 * Empty MonoBehaviour subclass; declares no fields or methods.
 */
using UnityEngine;

public class xType : MonoBehaviour
{
}
