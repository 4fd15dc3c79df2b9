/*
 * An empty MonoBehaviour: it holds no fields and runs no code.
 */
using UnityEngine;

public class SettingColor_UI : MonoBehaviour
{
}
