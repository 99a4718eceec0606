/*
 * Subclass of UI_Base that declares no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FightBg : UI_Base
{
}
