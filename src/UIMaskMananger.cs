/*
 * Declares a MonoSingleton manager whose only member is the constant UI_MASK_NAME.
 */
using UnityEngine;

public class UIMaskMananger : MonoSingleton<UIMaskMananger>
{
    private const string UI_MASK_NAME = "UIMask";

}
