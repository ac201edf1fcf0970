/*
 * Schedules two local notifications through Komunikacija._instance, under IDs 1000 and 1001, after
 * cancelling both. Each text comes from the xmlParser on the "Localization" object for a message
 * number drawn from a set of three. The second delay is worked out from today's weekday. On Friday
 * both delays are fixed. On other days the first message number is kept in PlayerPrefs, so the
 * next call picks a different one. The first message's number is then logged as an analytics
 * event.
 */
using UnityEngine;
using System;

public class NotificationController : MonoBehaviour {

	private const int EVERYDAY_NOTIF_ID = 1000;
	private const int SATURDAY_NOTIF_ID = 1001;
	private const int TIME_FOR_DAILY_NOTIF = 86400; // 24h
	private int TIME_FOR_SATURDAY_NOTIF = 604800; // 7 days
	/// <summary>
	/// These are the message numbers passed to VratiMiTekst, and GetRandomNumber picks one of them
	/// with equal chance.
	/// </summary>
	private int[] AllowedValues = { 47, 48, 49 };
	private System.Random rand = new System.Random();


	private int GetRandomNumber() {
		return AllowedValues[rand.Next(AllowedValues.Length)];
	}

	public void ScheduleAllNotifs() {

		GameObject xml = GameObject.Find ("Localization").transform.gameObject;

		var dayOfWeek = System.DateTime.Now.DayOfWeek;

		// IF TODAY IS FRIDAY
		if (dayOfWeek == DayOfWeek.Friday) {

			// On Friday the first notification is due in three days and the second in seven. No
			// message number is saved or compared on this path.
			UnscheduleAllNotifs ();
			int sutradanja = GetRandomNumber ();
			int vreme = 259200; // 3 days

			SqueduleNotif (EVERYDAY_NOTIF_ID, 
				xml.GetComponent <xmlParser> ().VratiMiTekst (sutradanja), vreme);

			TIME_FOR_SATURDAY_NOTIF = 604800; // 7 days
			int subotnja = GetRandomNumber ();
			SqueduleNotif (SATURDAY_NOTIF_ID, 
				xml.GetComponent <xmlParser> ().VratiMiTekst (subotnja), TIME_FOR_SATURDAY_NOTIF);

			Komunikacija._instance.LogOnFirebase ("notif_" + sutradanja + "_Prikazana");

		} else {

			UnscheduleAllNotifs ();
			int dnevnaPoruka = GetRandomNumber ();

			// CHECKING WHICH NUMBER WAS USED LAST - DAILY
			while (PlayerPrefs.GetInt ("lastRandomNumberForDailyNotification") == dnevnaPoruka) {
				dnevnaPoruka = GetRandomNumber ();
			}

			PlayerPrefs.SetInt ("lastRandomNumberForDailyNotification", dnevnaPoruka);

			SqueduleNotif (EVERYDAY_NOTIF_ID, xml.GetComponent <xmlParser> ().VratiMiTekst (dnevnaPoruka),
				TIME_FOR_DAILY_NOTIF);

			// These are the offsets to Saturday: Monday 5 days = 432000 s, Thursday 2 days, Saturday
			// 7 days. The default case covers Sunday with 6 days. Friday never reaches this switch.
			switch (dayOfWeek) {
			case DayOfWeek.Monday:
				TIME_FOR_SATURDAY_NOTIF = 432000;
				break;
			case DayOfWeek.Tuesday:
				TIME_FOR_SATURDAY_NOTIF = 345600;
				break;
			case DayOfWeek.Wednesday:
				TIME_FOR_SATURDAY_NOTIF = 259200;
				break;
			case DayOfWeek.Thursday:
				TIME_FOR_SATURDAY_NOTIF = 172800;
				break;
			case DayOfWeek.Friday:
				TIME_FOR_SATURDAY_NOTIF = 691200;
				break;
			case DayOfWeek.Saturday:
				TIME_FOR_SATURDAY_NOTIF = 604800;
				break;
			default:
				TIME_FOR_SATURDAY_NOTIF = 518400;
				break;
			}

			// This draw is independent of the first one, so both notifications can carry the same
			// message.
			int secondNumber = GetRandomNumber ();
			SqueduleNotif (SATURDAY_NOTIF_ID, xml.GetComponent <xmlParser> ().VratiMiTekst (secondNumber), TIME_FOR_SATURDAY_NOTIF);
			Komunikacija._instance.LogOnFirebase ("notif_" + dnevnaPoruka + "_Prikazana");
		}

	}

	private void UnscheduleAllNotifs() {
		UnSqueduleNotif (EVERYDAY_NOTIF_ID);
		UnSqueduleNotif (SATURDAY_NOTIF_ID);
	}

	private void SqueduleNotif (int notifID, string notifText, int seconds) {
		Komunikacija._instance.SqueduleNotif (notifID, notifText, seconds);
	}

	private void UnSqueduleNotif (int notifID) {
		Komunikacija._instance.UnSqueduleNotif (notifID);
	}
}
