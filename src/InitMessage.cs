/*
 * A lobby message read back by GPGMessage.Deserialize: only its msg_id.
 */
public class InitMessage : GPGMessage
{
}
