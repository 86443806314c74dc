// Stand-in for the Android native plug-in's CEvent, the event object handed to event handlers.
public class CEvent {
}
