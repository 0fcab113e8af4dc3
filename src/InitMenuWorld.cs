/*
 * Instantiates each assigned prefab once when this object awakes.
 */
using UnityEngine;

public class InitMenuWorld : MonoBehaviour
{

	[SerializeField]
	private GameObject[] objects;

	private void Awake()
	{
		foreach(GameObject go in objects)
		{
			Instantiate(go);
		}
	}

}
