/*
 * Empty MonoBehaviour base shared by the setting controls, so Settings can list them together.
 */
using UnityEngine;

public class SettingInput : MonoBehaviour
{    
}
