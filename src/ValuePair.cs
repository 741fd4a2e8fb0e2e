/// <summary>
/// A plain pair of two Vector33 values, First and Second.
/// </summary>
internal struct ValuePair {
	public Vector33 First;

	public Vector33 Second;

	public ValuePair(Vector33 first, Vector33 second) {
		First = first;
		Second = second;
	}
}
