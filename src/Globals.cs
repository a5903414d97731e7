/*
 * Static speed and game-over state shared across scripts, reset by GameController.
 */
using UnityEngine;

public class Globals  {
	public static bool isGameOver;
	public static float gameSpeed = 10.0f;
	public static float maxSpeed = 10.0f;
	public static float minSpeed = 0.5f;
	public static float internalRotSpeed = 1.0f;
}
