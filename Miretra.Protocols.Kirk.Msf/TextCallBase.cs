/*
 * Tracks one outgoing text call through setup, connection, release and close, with a deadline
 * fixed at construction. OnSetup sends the setup over the channel and takes the call reference
 * from the reply. Send and Disconnect need IsConnected, which OnConnected sets. OnReleased sends a
 * close, then raises Released and Closed. Expiry is left to the caller: HasExpired compares the
 * clock with Deadline, and OnExpiring lets Expiring handlers request a retry.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class TextCallBase : ITextCall
    {
        private SubEventSetup setupEvent;
        private string callReference;
        private IMsfChannelHandler commandChannel;
        private DateTime timeStamp;
        private DateTime deadline;
        public string CallReference { get{ return callReference; } }
        public bool IsInitiated { get; private set; }
        public bool IsClosed { get; private set; }
        public bool IsConnected { get; private set; }
        public DateTime Deadline { get { return deadline; } set { deadline = value; } }
        public DateTime TimeStamp { get { return timeStamp; } }

        public TextCallBase(SubEventSetup setupEvent, TimeSpan timeout)
        {
            timeStamp = DateTime.Now;
            // A call created at 12:00:00 with SimpleTextCall's two minutes gets a deadline of
            // 12:02:00.
            deadline = timeStamp + timeout;
            this.setupEvent = setupEvent;
        }

        public bool HasExpired()
        {
            // The comparison is strict and uses local time, so a Deadline set from outside must be
            // local time too; at exactly 12:02:00 the call has not expired.
            return DateTime.Now > deadline;
        }

        public void OnInit()
        {
            IsInitiated = true;
        }

        public void OnSetup(IMsfChannelHandler channel)
        {
            commandChannel = channel;
            // WriteMessage blocks for up to five seconds and returns the next message the channel
            // reads, or null on timeout or after Stop.
            IMsfMessage reply = commandChannel.WriteMessage(new Msf(Msf.Send, setupEvent));
            // The reply can be any message type, or null when none came, so the call reference
            // stays null unless it is an Msf carrying a New part.
            if (reply != null && reply.Type == MsfMessageTypes.Msf)
            {
                Msf m = (Msf)reply;
                if (m.New != null)
                {
                    callReference = m.New.Cr;
                }
            }

            // Setup is raised even when no call reference arrived, so handlers can receive a null
            // reference.
            if (Setup != null)
            {
                Setup(this, new CallSetupEventArgs(callReference, ReleaseReason.NormalRelease));
            }
        }

        protected void Disconnect()
        {
            if (!this.IsConnected)
                throw new Exception("Cannot send to PP before the call is connected");

            // Disconnect sends the stored call reference, which stays null if the setup reply
            // carried none.
            commandChannel.WriteMessage(new Msf(Msf.Send, new SubEventDisc(callReference, "00")));
        }

        protected void Close()
        {
            // Close has no connection check, so OnReleased can close a call that never connected.
            commandChannel.WriteMessage(new Msf(Msf.Send, new SubEventClose(callReference)));
        }

        protected void Send(ISubEvent subEvent)
        {
            if (!this.IsConnected)
                throw new Exception("Cannot send to PP before the call is connected");

            commandChannel.WriteMessage(new Msf(Msf.Send, subEvent));
        }

        public void OnReleased(ReleaseReason reason)
        {
            this.Close();
            if (Released != null)
            {
                Released(this, new CallSetupEventArgs(CallReference, reason));
            }
            OnClosed();
        }

        public void OnConnected()
        {
            // IsConnected is still false while Connected handlers run, so calling Send or
            // Disconnect from inside one throws.
            if (Connected != null)
            {
                Connected(this, new CallSetupEventArgs(callReference, ReleaseReason.NormalRelease));
            }
            IsConnected = true;
        }

        public void OnClosed()
        {
            if (Closed != null)
            {
                Closed(this, new EventArgs());
            }
            // IsClosed becomes true only after every Closed handler has returned.
            IsClosed = true;
        }

        public void OnDisposed()
        {
            if (Disposed != null)
            {
                Disposed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react to key presses.
        /// </summary>
        public virtual void OnKeyPressed(string key)
        {
            
        }

        public virtual bool OnExpiring()
        {
            if (Expiring != null)
            {
                // All handlers share one args object, so the Retry value left after the last
                // handler is what gets returned.
                CallExpiringEventArgs e = new CallExpiringEventArgs();
                Expiring(this, e);
                return e.Retry;
            }
            else
                return false;
        }
        
        public virtual void OnExpired()
        {
            if (Expired != null)
            {
                Expired(this, new EventArgs());
            }
        }

		#region Events
		
        public event EventHandler<CallSetupEventArgs> Setup;

        public event EventHandler<CallSetupEventArgs> Connected;

        public event EventHandler<CallSetupEventArgs> Released;

        public event EventHandler<EventArgs> Closed;

        public event EventHandler<EventArgs> Disposed;
		
        public event EventHandler<CallExpiringEventArgs> Expiring;
		
        public event EventHandler<EventArgs> Expired;		
		#endregion
    }
}
