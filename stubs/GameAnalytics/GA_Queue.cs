// Stand-in for the GameAnalytics Unity plug-in's event queue (GA_Queue.AddItem). Nothing is
// sent: queued events stay in Items and each one is printed when queued.
using System;
using System.Collections;
using System.Collections.Generic;

public static class GA_Queue {
	public class Item {
		public Hashtable Fields;
		public GA_Submit.CategoryType Category;
		public bool Stack;
	}

	/// <summary>Every event queued so far, oldest first.</summary>
	public static readonly List<Item> Items = new List<Item>();

	public static void AddItem( Hashtable parameters, GA_Submit.CategoryType type, bool stack ) {
		Items.Add( new Item { Fields = parameters, Category = type, Stack = stack } );
		Console.WriteLine( "GA queue: " + type + " " + MiniJSON.jsonEncode( parameters ) );
	}
}
