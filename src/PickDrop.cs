/*
 * A trigger zone that invokes every registered arrival callback on each physics step a collider
 * whose root is tagged Player stays inside; address supplies the order text.
 */
using System;
using UnityEngine;

public class PickDrop : MonoBehaviour
{
	[Tooltip("Адрес в формате Z, YYYYY street(avenu)\nгде Z - номер дома, YYYYY - ноазвание улицы")]
	public string address = "Не задан!!!!";

	private Action cbArrived;

	private void OnTriggerStay(Collider other)
	{
		if(other.transform.root.CompareTag("Player") && cbArrived != null)
		{
			cbArrived();
		}
	}

	public void RegisterArrivedCallback(Action cb)
	{
		cbArrived += cb;
	}

	public void UnregisterArrivedCallback(Action cb)
	{
		cbArrived -= cb;
	}

}
