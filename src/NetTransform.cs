public class NetTransform {
}
