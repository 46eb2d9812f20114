/*
 * Runs a beer-ordering menu as a text call, where the setup carries the first menu and each key
 * press moves a small state machine that sends the next menu. Deadlines drive the timing: one
 * minute for setup, then ten seconds that restart on connect and on every key. The first expiry
 * while connected sends a notice and grants two more seconds, and the next expiry disconnects or
 * closes the call.
 */
using System;
using Miretra.Protocols.Kirk.Msf;

namespace Miretra.KirkMsfTester
{
	public class BeerTextCall : TextCallBase
	{
		static readonly TimeSpan timeoutForSetup   = new TimeSpan (0, 0,  1, 0);
		static readonly TimeSpan timeoutForCall   = new TimeSpan (0, 0,  0, 10);
		/// <summary>
		/// 0 is the first menu, 1 follows Light, 2 follows Dark, and 3 follows any final list; the
		/// state never moves back.
		/// </summary>
		int  state;
		/// <summary>
		/// Set only on an expiry while connected, so the next expiry ends the call instead of
		/// warning again.
		/// </summary>
		bool retried;

		public BeerTextCall (string recipient)
			: base (new SubEventSetup (recipient, "BeerSelector\n1 = Light\n2 = Dark", SetupFlags.TextCall | SetupFlags.KeyNotification, string.Empty), timeoutForSetup)
		{
			this.Connected += BeerTextCall_Connected;
			this.Expiring  += BeerTextCall_Expiring;
			this.Expired   += BeerTextCall_Expired;
		}

		void BeerTextCall_Connected (object sender, CallSetupEventArgs e)
		{
			// Replaces the one-minute setup deadline with the shorter per-step deadline.
			this.Deadline = DateTime.Now + timeoutForCall;
		}

		void BeerTextCall_Expiring (object sender, CallExpiringEventArgs e)
		{
			if (retried == false)
			{
				if (this.IsConnected)
				{
					this.Send (new SubEventUserInfo (this.CallReference, "Time is up!", string.Empty, "81"));
					e.Retry = true;
					this.Deadline = DateTime.Now + new TimeSpan (0, 0, 0, 2); // Short time so we can send the same "time is up" again if no reply from mobile.
					retried = true;
				}
			}
			else if (retried == true)
			{
				e.Retry = true;
				// Second expiry: the deadline is pushed out one minute while the call is
				// disconnected or closed.
				this.Deadline = DateTime.Now + timeoutForSetup;

				if (this.IsConnected)
					this.Disconnect ();
				else
					this.Close ();
			}
		}

		void BeerTextCall_Expired (object sender, EventArgs e)
		{
		}

		public override void OnKeyPressed (string key)
		{
			// Any key, even one no menu uses, restarts the ten-second deadline.
			this.Deadline = DateTime.Now + timeoutForCall;

			switch (state)
			{
				// Keys that match no option send nothing and keep the state.
				case 0:
				{
					if (key == "1")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Swedish\n2 = Polish\n3 = Belgian", string.Empty, "80"));
						state = 1;
					}

					if (key == "2")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Irish\n2 = Polish\n3 = Belgian", string.Empty, "80"));
						state = 2;
					}

					break;
				}
				case 1:
				{
					if (key == "1")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Norrlands\n2 = Spendrups", string.Empty, "80"));
						state = 3;
					}

					if (key == "2")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Tyskie\n2 = Lech", string.Empty, "80"));
						state = 3;
					}

					if (key == "3")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Leffe\n2 = Maredsous\n3 = Kwak", string.Empty, "80"));
						state = 3;
					}

					break;
				}
				case 2:
				{
					if (key == "1")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Guinness", string.Empty, "80"));
						state = 3;
					}

					if (key == "2")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Kozlak", string.Empty, "80"));
						state = 3;
					}

					if (key == "3")
					{
						this.Send (new SubEventUserInfo (this.CallReference, "1 = Westmalle\n2 = Leffe", string.Empty, "80"));
						state = 3;
					}

					break;
				}
				case 3:
				{
					// In state 3 every key, 0 included, resends this text before the check below.
					this.Send (new SubEventUserInfo (this.CallReference, "Thanks for\nyour order!\nPress 0", string.Empty, "80"));
					break;
				}
			}

			// Checked after the switch, so 0 hangs up from any state.
			if (key == "0")
			{
				this.Disconnect ();
			}
		}
	}
}
