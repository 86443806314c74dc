// Stand-in for the GameAnalytics Unity plug-in's GA_Submit (only its event categories).
public class GA_Submit {
	public enum CategoryType {
		GA_User,
		GA_Event
	}
}
