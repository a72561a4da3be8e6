using UnityEngine;

/// <summary>
/// Declares no members; all behaviour comes from xSoundBase.
/// </summary>
public class xSound : xSoundBase	// Custom을 위한 Class 상속
{
}
