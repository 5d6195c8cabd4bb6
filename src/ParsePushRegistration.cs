/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;
using Welrinor;

public class ParsePushRegistration : MonoBehaviour {
	public ParsePushRegistration() {
	}
}
