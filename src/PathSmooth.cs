public class PathSmooth {
}
