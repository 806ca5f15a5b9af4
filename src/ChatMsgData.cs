public class ChatMsgData {
}
