/*
 * Appointment getters return fixed values (false, an empty string or the current time) and its
 * setters discard what they are given; Contact holds nothing.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
	public class Appointment
	{
		// Constructor
		public Appointment(){}

		// Properties
		public bool AllDayEvent {get {return false;} set{}}
		public string Location {get {return string.Empty;} set {}}
		public DateTime Start {get {return DateTime.Now;} set {}}
		public DateTime End {get {return DateTime.Now;} set{}}
		public bool IsRecurring {get {return false;}}
		public string Subject {get {return string.Empty;} set {}}
	}
    public class Contact
    {
        public Contact() { }
    }
}
