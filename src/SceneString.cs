/*
 * Scene names held as static read-only strings.
 */
using UnityEngine;

public struct SceneString
{
	public static readonly string Logo = "Logo";
	public static readonly string Main = "Main";
}
