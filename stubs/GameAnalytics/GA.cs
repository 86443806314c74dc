// Stand-in for the GameAnalytics Unity plug-in's GA entry point (GA.API.Design.NewEvent,
// GA.LogWarning). No analytics service: events are kept in GA_Queue.Items and printed.
using System;
using System.Collections;

public static class GA {
	public static class API {
		public static class Design {
			/// <summary>Queues a design event carrying the event id.</summary>
			public static void NewEvent( string eventName ) {
				Hashtable fields = new Hashtable();
				fields.Add( GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.EventID], eventName );
				GA_Queue.AddItem( fields, GA_Submit.CategoryType.GA_Event, false );
			}
		}
	}

	public static void LogWarning( string message ) {
		Console.WriteLine( "GA warning: " + message );
	}
}
