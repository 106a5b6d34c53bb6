/*
 * Holds one MessageSystem broadcast: a token, an optional sender and an untyped payload.
 */
namespace BrakeToWinModel
{
    public class Message
    {
        public string token;
        public object sender;
        public object message;
    }
}
