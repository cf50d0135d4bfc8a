/*
 * Component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class FireBaseMessage : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
