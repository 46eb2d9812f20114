using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;

namespace Miretra.Protocols.Kirk.Msf
{
    /// <summary>
    /// Owns the stream, logs in, dispatches incoming messages as events on a background thread, and
    /// pairs each written message with the next message read.
    /// </summary>
    public class MsfChannelHandler : IMsfChannelHandler
    {
        AutoResetEvent responseReceived = new AutoResetEvent(false);
        volatile bool disposed = false;

        MsfStreamReader reader;
        MsfStreamWriter writer;
        Stream ioStream;
        string user;
        string password;
        Encoding encoding;
        Thread thread;
        IMsfMessage receivedResponse;
 
        public MsfChannelHandler(Stream ioStream, string user, string password, Encoding encoding)
        {
            this.encoding = encoding;
            this.ioStream = ioStream;
            reader = new MsfStreamReader(ioStream, encoding);
            reader.DataReceived += new EventHandler<RawDataEventArgs>(reader_DataReceived);
            writer = new MsfStreamWriter(ioStream, encoding);
            writer.DataSent += new EventHandler<RawDataEventArgs>(writer_DataSent);
            this.user = user;
            this.password = password;
            // The thread is created here but only runs after Start, so handlers should be attached
            // first.
            thread = new Thread(ThreadMain);
        }

        void writer_DataSent(object sender, RawDataEventArgs e)
        {
            OnRawData(e);
        }

        void reader_DataReceived(object sender, RawDataEventArgs e)
        {
            OnRawData(e);
        }

        public void Start()
        {
            thread.Start();
        }

        public void Stop()
        {
            // Taking the writer lock waits out any WriteMessage in progress, so the stream is not
            // closed mid-request.
            lock(writer)
            {
                disposed = true;
                // Closing the stream makes the blocked ReadChar throw, which ends the reader
                // thread so that Join can return.
                ioStream.Close();
            }
            thread.Join();
        }
        
        public IMsfMessage WriteMessage(IMsfMessage message)
        {
            lock (writer)
            {
                if (disposed) 
                    return null;
                
                // Clears any signal left by unsolicited traffic, so only messages read after this
                // write can release the wait.
                responseReceived.Reset();
                writer.WriteMessage(message);
                // After 5000 ms with no message, the previous receivedResponse is returned, which
                // may be a stale message or null.
                responseReceived.WaitOne(5000, false);
                return receivedResponse;
            }
        }

        private void ThreadMain()
        {
            try
            {
                do
                {
                    // Login prompts are answered here on the reader thread, without taking the
                    // writer lock.
                    IMsfMessage message = reader.ReadMessage();
                    System.Diagnostics.Debug.WriteLine(message.Type);
                    if (message.Type == MsfMessageTypes.LoginUserRequested)
                    {
                        writer.WriteString(user);
                    }
                    else if (message.Type == MsfMessageTypes.LoginPasswordRequested)
                    {
                        writer.WriteString(password);
                    }
                    else if (message.Type == MsfMessageTypes.LoginOk)
                    {
                        OnLoginAccepted();
                    }
                    else if (message.Type == MsfMessageTypes.Msf)
                    {
                        // handle callbacks
                        Msf msf = (Msf)message;
                        // Only the first present part of an Msf message is dispatched, checked in
                        // this order.
                        if (msf.Id != null)
                        {
                            System.Diagnostics.Debug.WriteLine("Session ID = " + msf.Id);
                            OnSessionCreated(msf.Id);
                        }
                        else if (msf.New != null)
                        {
                            System.Diagnostics.Debug.WriteLine("CR=" + msf.New.Cr);
                            OnCallCreated(msf.New.Cr);
                        }
                        else if (msf.Rel != null)
                        {
                            System.Diagnostics.Debug.WriteLine("REL CR=" + msf.Rel.Cr);
                            System.Diagnostics.Debug.WriteLine("REL R=" + msf.Rel.Reason);
                            OnCallReleased(msf.Rel.Cr, msf.Rel.Reason);
                        }
                        else if (msf.UserInfo != null)
                        {
                            OnKeyPressed(msf.UserInfo.Cr, msf.UserInfo.Key);
                        }
                        else if (msf.Conn != null)
                        {
                            System.Diagnostics.Debug.WriteLine("CR=" + msf.Conn.Cr);
                            OnCallConnected(msf.Conn.Cr);
                        }
                        else if (msf.Sms != null)
                        {
                            OnTextMessageReceived(msf.Sms.Destination, msf.Sms.DisplayText,
                                msf.Sms.Source, msf.Sms.SourceName);
                        }
                        else if (msf.Error != null)
                        {
                            OnMsfError(msf.Error);
                        }
                        else
                        {
                            OnUnknownMessage(msf);
                        }
                        OnMessageProcessed();
                    }
                    // Every message read, including login prompts and unsolicited events, becomes
                    // the pending reply for whoever is waiting in WriteMessage.
                    receivedResponse = message;
                    responseReceived.Set();
                } while (!disposed);
            }
            catch (Exception )
            {}

            // Any exception ends the loop. ConnectionBroken is raised only if Stop was not the
            // cause.
            if (!disposed)
                OnConnectionBroken();
        }

        void OnCallCreated(string cr)
        {
            if (CallCreated != null)
            {
                // Events are raised on thread-pool threads, so handlers can run concurrently and
                // out of order with respect to the reader.
                CallCreated.BeginInvoke(this, new CallSetupEventArgs(cr, ReleaseReason.NormalRelease), 
                    OnCallCreatedEnd, this);
            }
        }

        void OnCallCreatedEnd(IAsyncResult result)
        {
            // EndInvoke rethrows a handler's exception on the pool thread, and nothing catches it
            // there.
            CallCreated.EndInvoke(result);
        }

        void OnCallConnected(string cr)
        {
            if (CallConnected != null)
            {
                CallConnected.BeginInvoke(this, new CallSetupEventArgs(cr, ReleaseReason.NormalRelease), 
                    CallConnectedEnd, this);
            }
        }

        void CallConnectedEnd(IAsyncResult result)
        {
            CallConnected.EndInvoke(result);
        }

        void OnCallReleased(string cr, string reason)
        {
            if (CallReleased != null)
            {
                Int32 reasonVal;
                // The release reason is parsed as hex; text that is missing or not hex becomes
                // 0x0f.
                if (!Int32.TryParse(reason, System.Globalization.NumberStyles.HexNumber, null, out reasonVal))
                {
                    reasonVal = 0x0f;
                }
                CallReleased.BeginInvoke(this, new CallSetupEventArgs(cr, (ReleaseReason)reasonVal), OnCallReleasedEnd, this);
            }
        }

        void OnCallReleasedEnd(IAsyncResult result)
        {
            CallReleased.EndInvoke(result);
        }

        void OnSessionCreated(string id)
        {
            if (SessionCreated != null)
            {
                SessionCreated.BeginInvoke(this, new SessionCreatedEventArgs(id), OnSessionCreatedEnd, this);
            }
        }

        void OnSessionCreatedEnd(IAsyncResult result)
        {
            SessionCreated.EndInvoke(result);
        }

        void OnLoginAccepted()
        {
            if (LoginAccepted != null)
            {
                LoginAccepted.BeginInvoke(this, new EventArgs(), OnLoginAcceptedEnd, this);
            }
        }

        void OnLoginAcceptedEnd(IAsyncResult result)
        {
            LoginAccepted.EndInvoke(result);
        }

        void OnUnknownMessage(IMsfMessage msf)
        {
            if (UnknownMessage != null)
            {
                UnknownMessage.BeginInvoke(this, new MsfMessageEventArgs(msf), OnUnknownMessageEnd, this);
            }
        }

        void OnUnknownMessageEnd(IAsyncResult result)
        {
            UnknownMessage.EndInvoke(result);
        }

        void OnKeyPressed(string cr, string key)
        {
            if (KeyPressed != null)
            {
                KeyPressed.BeginInvoke(this, new KeyPressedEventArgs(cr, key), OnKeyPressedEnd, this);
            }
        }

        void OnKeyPressedEnd(IAsyncResult result)
        {
            KeyPressed.EndInvoke(result);
        }

        void OnMsfError(string error)
        {
            if (MsfError != null)
            {
                MsfError.BeginInvoke(this, new MsfErrorEventArgs(error), OnMsfErrorEnd, this);
            }
        }

        void OnMsfErrorEnd(IAsyncResult result)
        {
            MsfError.EndInvoke(result);
        }

        void OnConnectionBroken()
        {
            if (ConnectionBroken != null)
            {
                ConnectionBroken.BeginInvoke(this, new EventArgs(), OnConnectionBrokenEnd, this);
            }
        }

        void OnConnectionBrokenEnd(IAsyncResult result)
        {
            ConnectionBroken.EndInvoke(result);
        }

        void OnMessageProcessed()
        {
            if (MessageProcessed != null)
            {
                MessageProcessed.BeginInvoke(this, new EventArgs(), OnMessageProcessedEnd, this);
            }
        }

        void OnMessageProcessedEnd(IAsyncResult result)
        {
            MessageProcessed.EndInvoke(result);
        }

        void OnTextMessageReceived(string destination, string message, string source, string sourceName)
        {
            if (TextMessageReceived != null)
            {
                TextMessageReceived.BeginInvoke(this, new TextMessageReceivedEventArgs(destination, message, source, sourceName),
                    OnTextMessageReceivedEnd, this);
            }
        }

        void OnTextMessageReceivedEnd(IAsyncResult result)
        {
            TextMessageReceived.EndInvoke(result);
        }

        protected void OnRawData(RawDataEventArgs e)
        {
            if (RawData != null)
            {
                // RawData runs synchronously on the reading or writing thread, unlike the other
                // events.
                RawData(this, e);
            }
        }
 
        #region Events
        public event EventHandler<SessionCreatedEventArgs> SessionCreated;

        public event EventHandler<EventArgs> LoginAccepted;

        public event EventHandler<CallSetupEventArgs> CallCreated;

        public event EventHandler<CallSetupEventArgs> CallConnected;

        public event EventHandler<CallSetupEventArgs> CallReleased;

        public event EventHandler<EventArgs> ConnectionBroken;

        public event EventHandler<EventArgs> MessageProcessed;

        public event EventHandler<MsfMessageEventArgs> UnknownMessage;

        public event EventHandler<KeyPressedEventArgs> KeyPressed;

        public event EventHandler<MsfErrorEventArgs> MsfError;

        public event EventHandler<TextMessageReceivedEventArgs> TextMessageReceived;

        public event EventHandler<RawDataEventArgs> RawData;
        #endregion
    }
}
