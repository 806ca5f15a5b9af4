public enum UnitState {
}
