/*
 * Contract for one text call known by its call reference, with callbacks for init, setup, connect,
 * release, close, dispose, key presses and expiry.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System;

    public interface ITextCall
    {
        string CallReference { get; }
        bool IsInitiated { get; }
        bool IsClosed { get; }
        bool HasExpired();
        void OnInit();
        void OnSetup(IMsfChannelHandler commandChannel);
        void OnConnected();
        void OnReleased(ReleaseReason reason);
        void OnClosed();
        void OnDisposed();
        void OnKeyPressed(String key);

        bool OnExpiring();
        void OnExpired();
    }
}
