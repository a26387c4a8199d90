/*
 * Holds one static flag, set per scene from the on|off argument.
 */
using UnityEngine;

public class GamePlay : MonoBehaviour
{
    public static bool env;//环境开关（下雨）
}
