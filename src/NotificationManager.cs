/*
 * Holds the header and body text for a Christmas level notification. Init, schedule and cancel
 * have empty bodies, so calling them has no effect.
 */
using UnityEngine;


public class NotificationManager  {
    const string ChristmasNotificationHeader = "Icy Ropes Christmas!";
    const string ChristmasNotificationBody = "A new Christmas Level Is Ready To Play!";

    bool tokenRecieved;

    public NotificationManager() {
    }

    public static void Init () {}

    public static void ScheduleChristmasNotif() {
    }
    public static void CancelChristmasNotif() {
    }
}
