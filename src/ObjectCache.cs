[System.Serializable]
public class ObjectCache {
}
