// Stand-in for the device's local notifications (the free gift reminders the phone shows while the
// game is closed): a plain replacement so the game runs outside the device; it schedules and shows
// nothing, clearing only reports itself.
using System;

public static class LocalNotifications {
	public static void ClearAll() {
		Console.WriteLine("local notifications: cleared");
	}
}
