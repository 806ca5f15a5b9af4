public interface SimpleWeapon {
}
