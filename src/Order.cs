using UnityEngine;

public class Order
{
	public Transform pickPoint { get; protected set; }        //Пункт посадки
	public Transform dropPoint { get; protected set; }       //Пункт высадки
	public Civilian civilian { get; set; }

	public int passangersNum { get; protected set; } //В теории пассажиров может быть несколько.
	public int revard { get; protected set; }     //Награда - очки.

	public bool isExpired { get { return orderExpireTime < Time.time; } }    //Флаг - заказ просрочен

	private float orderExpireTime;

	public Order(Transform pick, Transform drop, int passengersNum, int revard, float expireDelay = 10)
	{
		this.pickPoint = pick;
		this.dropPoint = drop;
		this.passangersNum = passengersNum;
		this.revard = revard;
		this.civilian = null;

		orderExpireTime = Time.time + expireDelay;
	}
}
