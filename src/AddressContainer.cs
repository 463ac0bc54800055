/*
 * Holds a reference to an InputField for other components to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddressContainer : MonoBehaviour {
	public InputField to;
}
