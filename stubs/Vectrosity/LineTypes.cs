// Stand-in for the Vectrosity line-drawing library's LineType and Joins enums (1.x API): how a
// line's points are read (a connected path or separate pairs) and how segments meet.
public enum LineType { Continuous, Discrete }

public enum Joins { None, Fill, Weld }
