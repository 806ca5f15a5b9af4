/// <summary>
/// Function ids of the army building: the "sid" of its cancel replies (the wall uses 2, the
/// general building 3) and the "tid" of its improve replies (storage 1, general 2, wall 4).
/// </summary>
public enum SysFunctionTab {
	CONST_FUNCTION_TYPE_TRAIN_OR_IMPROVE = 1,
	CONST_FUNCTION_TYPE_ARMY_IMPROVE = 3
}
