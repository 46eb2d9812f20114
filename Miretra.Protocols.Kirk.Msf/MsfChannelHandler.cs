/*
 * Runs an MSF session over one stream. A background reading thread parses each incoming message,
 * answers the user and password prompts itself, and turns Msf parts into events raised on
 * thread-pool threads. WriteMessage sends from the caller's thread and blocks until the reading
 * thread hands over the next message it reads, which it treats as the reply. Start must be called
 * before any reply can arrive. Stop marks the handler disposed and closes the stream, which ends
 * the reading loop without raising ConnectionBroken.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfChannelHandler : IMsfChannelHandler
    {
        /// <summary>
        /// Set by the reading thread after every message it reads and waited on by WriteMessage;
        /// being auto-reset, one signal releases one wait.
        /// </summary>
        AutoResetEvent responseReceived = new AutoResetEvent(false);
        /// <summary>
        /// Read by the reading thread outside any lock. Once it is true, WriteMessage returns null
        /// and a failed read is not reported as a broken connection.
        /// </summary>
        volatile bool disposed = false;

        MsfStreamReader reader;
        MsfStreamWriter writer;
        Stream ioStream;
        string user;
        string password;
        Encoding encoding;
        Thread thread;
        /// <summary>
        /// The last message the reading thread read, of any type; WriteMessage returns it once the
        /// event is signalled.
        /// </summary>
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
            // The thread is created here but runs only after Start, reading until the stream fails
            // or Stop is called.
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
            // Taking the writer lock waits out a WriteMessage in progress, which can hold it for
            // up to five seconds, so no send overlaps the close.
            lock(writer)
            {
                disposed = true;
                // Closing the stream makes the blocked read in ThreadMain throw, and that is how
                // the reading loop ends.
                ioStream.Close();
            }
            // RawData handlers run on the reading thread, so calling Stop from one would make Join
            // wait on its own thread.
            thread.Join();
        }
        
        public IMsfMessage WriteMessage(IMsfMessage message)
        {
            // The lock lets only one request wait at a time, so each wait belongs to exactly one
            // send.
            lock (writer)
            {
                if (disposed) 
                    return null;
                
                // Clearing the signal means only a message read after this point counts as the
                // reply. Any message type satisfies the wait, including an unrelated event or a
                // login prompt.
                responseReceived.Reset();
                writer.WriteMessage(message);
                // After 5000 ms with no message, null is returned, as when the channel is stopped.
                return responseReceived.WaitOne(5000, false) ? receivedResponse : null;
            }
        }

        private void ThreadMain()
        {
            try
            {
                do
                {
                    // ReadMessage blocks until a whole message arrives and throws when the stream
                    // ends or is closed, which leaves the loop.
                    IMsfMessage message = reader.ReadMessage();
                    System.Diagnostics.Debug.WriteLine(message.Type);
                    // Login prompts are answered here on the reading thread without the writer
                    // lock; MsfStreamWriter's own lock keeps these writes from interleaving with
                    // WriteMessage.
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
                        // Only the first non-null part is dispatched, in the order Id, New, Rel,
                        // UserInfo, Conn, Sms, Error, and an Msf with none of them raises
                        // UnknownMessage. MessageProcessed follows every Msf message, but its
                        // handlers run asynchronously and may finish before the others.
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
                    // Every message, prompts and events included, is stored and signalled, so a
                    // waiting WriteMessage takes whichever message comes next.
                    receivedResponse = message;
                    responseReceived.Set();
                } while (!disposed);
            }
            catch (Exception )
            {}

            // A read failure after Stop is expected; only a failure while still running is
            // reported as ConnectionBroken.
            if (!disposed)
                OnConnectionBroken();
        }

        void OnCallCreated(string cr)
        {
            if (CallCreated != null)
            {
                // The reason is always NormalRelease for this event. Handlers run on pool threads,
                // so they may still be running after later messages have been read.
                BeginInvokeEach(CallCreated, new CallSetupEventArgs(cr, ReleaseReason.NormalRelease), 
                    OnCallCreatedEnd);
            }
        }

        /// <summary>
        /// Each End method's type argument must match its event's argument type, because
        /// EndInvokeOne casts AsyncState back to that delegate type.
        /// </summary>
        void OnCallCreatedEnd(IAsyncResult result)
        {
            EndInvokeOne<CallSetupEventArgs>(result);
        }

        void OnCallConnected(string cr)
        {
            if (CallConnected != null)
            {
                BeginInvokeEach(CallConnected, new CallSetupEventArgs(cr, ReleaseReason.NormalRelease), 
                    CallConnectedEnd);
            }
        }

        void CallConnectedEnd(IAsyncResult result)
        {
            EndInvokeOne<CallSetupEventArgs>(result);
        }

        void OnCallReleased(string cr, string reason)
        {
            if (CallReleased != null)
            {
                Int32 reasonVal;
                // The release reason is parsed as hex; text that is missing or not hex becomes
                // UnknownReleaseReason.
                if (!Int32.TryParse(reason, System.Globalization.NumberStyles.HexNumber, null, out reasonVal))
                {
                    reasonVal = (int)ReleaseReason.UnknownReleaseReason;
                }
                // For reason "10" the value is 16, and "1F" gives 31; a value that names no
                // ReleaseReason member is still cast and passed on.
                BeginInvokeEach(CallReleased, new CallSetupEventArgs(cr, (ReleaseReason)reasonVal), OnCallReleasedEnd);
            }
        }

        void OnCallReleasedEnd(IAsyncResult result)
        {
            EndInvokeOne<CallSetupEventArgs>(result);
        }

        void OnSessionCreated(string id)
        {
            if (SessionCreated != null)
            {
                BeginInvokeEach(SessionCreated, new SessionCreatedEventArgs(id), OnSessionCreatedEnd);
            }
        }

        void OnSessionCreatedEnd(IAsyncResult result)
        {
            EndInvokeOne<SessionCreatedEventArgs>(result);
        }

        void OnLoginAccepted()
        {
            if (LoginAccepted != null)
            {
                BeginInvokeEach(LoginAccepted, new EventArgs(), OnLoginAcceptedEnd);
            }
        }

        void OnLoginAcceptedEnd(IAsyncResult result)
        {
            EndInvokeOne<EventArgs>(result);
        }

        void OnUnknownMessage(IMsfMessage msf)
        {
            if (UnknownMessage != null)
            {
                BeginInvokeEach(UnknownMessage, new MsfMessageEventArgs(msf), OnUnknownMessageEnd);
            }
        }

        void OnUnknownMessageEnd(IAsyncResult result)
        {
            EndInvokeOne<MsfMessageEventArgs>(result);
        }

        void OnKeyPressed(string cr, string key)
        {
            if (KeyPressed != null)
            {
                BeginInvokeEach(KeyPressed, new KeyPressedEventArgs(cr, key), OnKeyPressedEnd);
            }
        }

        void OnKeyPressedEnd(IAsyncResult result)
        {
            EndInvokeOne<KeyPressedEventArgs>(result);
        }

        void OnMsfError(string error)
        {
            if (MsfError != null)
            {
                BeginInvokeEach(MsfError, new MsfErrorEventArgs(error), OnMsfErrorEnd);
            }
        }

        void OnMsfErrorEnd(IAsyncResult result)
        {
            EndInvokeOne<MsfErrorEventArgs>(result);
        }

        void OnConnectionBroken()
        {
            if (ConnectionBroken != null)
            {
                BeginInvokeEach(ConnectionBroken, new EventArgs(), OnConnectionBrokenEnd);
            }
        }

        void OnConnectionBrokenEnd(IAsyncResult result)
        {
            EndInvokeOne<EventArgs>(result);
        }

        void OnMessageProcessed()
        {
            if (MessageProcessed != null)
            {
                BeginInvokeEach(MessageProcessed, new EventArgs(), OnMessageProcessedEnd);
            }
        }

        void OnMessageProcessedEnd(IAsyncResult result)
        {
            EndInvokeOne<EventArgs>(result);
        }

        void OnTextMessageReceived(string destination, string message, string source, string sourceName)
        {
            if (TextMessageReceived != null)
            {
                BeginInvokeEach(TextMessageReceived, new TextMessageReceivedEventArgs(destination, message, source, sourceName),
                    OnTextMessageReceivedEnd);
            }
        }

        void OnTextMessageReceivedEnd(IAsyncResult result)
        {
            EndInvokeOne<TextMessageReceivedEventArgs>(result);
        }

        /// <summary>
        /// BeginInvoke takes a delegate with a single target, so each subscriber is started on its
        /// own, and goes with its call so that the same subscriber ends it.
        /// </summary>
        void BeginInvokeEach<T>(EventHandler<T> handlers, T e, AsyncCallback end)
        {
            foreach (EventHandler<T> handler in handlers.GetInvocationList())
                handler.BeginInvoke(this, e, end, handler);
        }

        /// <summary>
        /// EndInvoke rethrows a subscriber's exception here on the pool thread, where it is dropped
        /// so that it cannot end the process.
        /// </summary>
        static void EndInvokeOne<T>(IAsyncResult result)
        {
            try
            {
                ((EventHandler<T>)result.AsyncState).EndInvoke(result);
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Unlike the other events, RawData runs synchronously on the thread that moved the data.
        /// That is the reading thread for incoming text and login answers, and the WriteMessage
        /// caller for outgoing messages, so a slow handler delays the channel.
        /// </summary>
        protected void OnRawData(RawDataEventArgs e)
        {
            if (RawData != null)
            {
                RawData(this, e);
            }
        }
 
        #region Events
        /// <summary>
        /// Every event except RawData is raised through BeginInvokeEach, one pool call per
        /// subscriber, and exceptions thrown by those handlers are discarded.
        /// </summary>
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
