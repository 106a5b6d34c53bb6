/*
 * Shared event hub, obtained through ModelLocator, with two channels. One is a tick that
 * LaunchContextBehaviour fires from its Update each frame. The other carries generic messages that
 * wrap a token, a sender and a payload in a Message. With no subscribers, dispatching does nothing
 * and no Message is built.
 */
using System;

namespace BrakeToWinModel
{
    class MessageSystem : IDisposable
    {
        public MessageSystem() { }

        public void DispatchUpdateTick()
        {
            if (UpdateTick != null)
            {
                UpdateTick(this, EventArgs.Empty);
            }
        }

        public event TickHandler UpdateTick;

        public delegate void TickHandler(Object sender, EventArgs evt);

        public void DispatchMessage(string token, Object sender = null, Object message = null)
        {
            if (OnGenericMessage != null)
            {
                Message data = new Message();
                data.token = token;
                data.sender = sender;
                data.message = message;
                OnGenericMessage(data);
            }
        }

        public delegate void MessageHandler(Message message);
        public event MessageHandler OnGenericMessage;

        public void Dispose()
        {

        }
    }
}
