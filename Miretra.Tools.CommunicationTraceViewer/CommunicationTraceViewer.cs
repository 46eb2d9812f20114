/*
 * Collects communication trace text in a shared static buffer and shows it as RTF in a rich text
 * box. CommunicationTrace appends text, or bytes as hex, under one lock, and passes the buffer to
 * the registered listener when the source (local, remote, information) changes or the buffer would
 * reach capacity. Each flush wraps the text in an RTF paragraph aligned left, right or centred. A
 * viewer's Start registers its private Listener and Stop clears it. The listener forwards writes
 * to the viewer, which moves them to the UI thread, trims old text and redraws the whole box,
 * while a timer flushes text that has waited too long.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace Miretra.Tools.CommunicationTraceViewer
{
	public static class CommunicationTrace
	{
		/// <summary>
		/// The check before each append flushes first when the total would reach 1024, e.g. 1020
		/// buffered plus a four-character "[0A]" gives 1024, so the buffer is flushed before
		/// appending; a single longer string is still appended whole.
		/// </summary>
		const int capacity = 1024;
		static StringBuilder traceBuffer = new StringBuilder(capacity);
		static object lockObject = new object();
		static DateTime lastFlush = DateTime.Now;

		enum TraceSource
		{
			FromLocal,
			FromRemote,
			Information,
		}

		/// <summary>
		/// Starts as FromLocal, the enum's zero value, so a first FromLocal call does not flush.
		/// </summary>
		static TraceSource traceSource;

		static TraceListener registeredListener = null;
		static public TraceListener RegisteredListener
		{
			get
			{
				return registeredListener;
			}
			set
			{
				lock (lockObject)
				{
					registeredListener = value;
				}
			}
		}

		static public void Information(string s)
		{
			lock (lockObject)
			{
				if (traceSource != TraceSource.Information)
				{
					// Flush takes the same lock again, which the lock statement allows on the same
					// thread, so each paragraph holds text from one source only.
					Flush();
				}
				if (s.Length + traceBuffer.Length >= capacity) Flush();
				traceBuffer.Append(s);
				traceSource = TraceSource.Information;
			}
		}

		static public void FromLocal(byte[] bytes)
		{
			// Each byte becomes four characters, e.g. 10 gives "[0A]".
			foreach (byte b in bytes) FromLocal(b);
		}
		static public void FromLocal(byte b)
		{
			FromLocal("[" + b.ToString("X2") + "]");
		}
		static public void FromLocal(string s)
		{
			lock (lockObject)
			{
				if (traceSource != TraceSource.FromLocal)
				{
					Flush();
				}
				if (s.Length + traceBuffer.Length >= capacity) Flush();
				traceBuffer.Append(s);
				traceSource = TraceSource.FromLocal;
			}
		}

		static public void FromRemote(byte[] bytes)
		{
			foreach (byte b in bytes) FromRemote(b);
		}
		static public void FromRemote(byte b)
		{
			FromRemote("[" + b.ToString("X2") + "]");
		}
		static public void FromRemote(string s)
		{
			lock (lockObject)
			{
				if (traceSource != TraceSource.FromRemote)
				{
					Flush();
				}
				if (s.Length + traceBuffer.Length >= capacity) Flush();
				traceBuffer.Append(s);
				traceSource = TraceSource.FromRemote;
			}
		}

		static public void Flush()
		{
			lock (lockObject)
			{
				// Flushing an empty buffer only resets the age used by FlushIfOlder.
				if (traceBuffer.Length > 0)
				{
					if (registeredListener != null)
						switch (traceSource)
						{
							case TraceSource.FromLocal:
								registeredListener.Write(CommunicationTraceViewer.LocalSide(traceBuffer.ToString()));
								break;
							case TraceSource.FromRemote:
								registeredListener.Write(CommunicationTraceViewer.RemoteSide(traceBuffer.ToString()));
								break;
							case TraceSource.Information:
								registeredListener.Write(CommunicationTraceViewer.Header(traceBuffer.ToString()));
								break;
						}
					// With no listener registered the buffered text is dropped here.
					traceBuffer = new StringBuilder(capacity);
				}
				lastFlush = DateTime.Now;
			}
		}

		static public void FlushIfOlder(TimeSpan age)
		{
			DateTime last;
			lock (lockObject)
			{
				last = lastFlush;
			}
			// Flush is called outside the lock taken here, since it takes the lock itself.
			if (last + age < DateTime.Now) Flush();
		}
	}

	public class CommunicationTraceViewer : UserControl
	{
		/// <summary>
		/// Counts RTF characters of the body, markup included, not visible text.
		/// </summary>
		private const int maxLength = 10 * 1024;
		private RichTextBox richTextBox1;

		public static string LocalSide(string s)
		{
			return @"{\pard " + s + @"\par}";
		}

		public static string RemoteSide(string s)
		{
			return @"{\pard\qr " + s + @"\par}";
		}

		public static string Header(string s)
		{
			return @"{\pard\qc " + s + @"\par}";
		}

		/// <summary>
		/// Control, Message and Error select colours 1 to 3 of the viewer's colour table (green,
		/// blue, red), for text passed to the trace methods, which insert it into the RTF
		/// unchanged.
		/// </summary>
		public static string Control(string s)
		{
			return @"{\cf1 " + s + "}";
		}

		public static string Message(string s)
		{
			return @"{\cf2 " + s + "}";
		}

		public static string Error(string s)
		{
			return @"{\cf3 " + s + "}";
		}

		private string header = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1053{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}
{\colortbl ;\red0\green255\blue0;\red0\green0\blue255;\red255\green0\blue0;\red255\green255\blue255;}
\viewkind4\uc1\pard\f0\fs17\b\cf4";
		private string footer = "\r\n}\r\n";
		private System.Text.StringBuilder sb = new StringBuilder();
		System.Windows.Forms.Timer timer1;
		private Listener theListener = null;
		private System.ComponentModel.IContainer components = null;

		public CommunicationTraceViewer()
		{
			InitializeComponent();
		}

		public void Start()
		{
			if (theListener == null)
			{
				theListener = new Listener(this);
				CommunicationTrace.RegisteredListener = theListener;
			}
		}

		public void Stop()
		{
			if (theListener != null)
			{
				CommunicationTrace.RegisteredListener = null;
				theListener = null;
			}
		}

		private class Listener : TraceListener
		{
			CommunicationTraceViewer viewerControl;
			public Listener(CommunicationTraceViewer viewerControl)
				: base()
			{
				this.viewerControl = viewerControl;
			}

			public override void Write(string message)
			{
				viewerControl.Write(message);
			}
			public override void WriteLine(string message)
			{
				viewerControl.WriteLine(message);
			}
		}

		/// <summary>
		/// Removes about ten characters from the front but never splits a brace group: for "{\pard
		/// ab\par}..." the scan finds the matching close brace, i reaches 14, which is at least 10,
		/// so the whole 14-character paragraph goes.
		/// </summary>
		private void StripWord()
		{
			int n = 10;
			int i = 0;
			while (i < sb.Length)
			{
				if (sb[i] == '{')
				{
					int nest;
					nest = 1;
					i++;
					while (i < sb.Length)
					{
						if (sb[i] == '}')
							if (--nest == 0)
							{
								i++;
								break;
							}
						if (sb[i] == '{') nest++;
						i++;
					}
				}
				if (i >= n) break;
				i++;
			}
			sb.Remove(0, i);
		}

		delegate void WriteDelegate(string text);
		private void Write(string text)
		{
			// Writes may come from any thread holding the trace lock, so they are posted to the UI
			// thread without waiting, as the UI thread may itself be waiting for that lock.
			if (InvokeRequired)
			{
				BeginInvoke(new WriteDelegate(this.Write), text);
				return;
			}
			while (sb.Length > maxLength) StripWord();
			sb.Append(text);
			// The whole document is rebuilt on every write; the header ends with bold and colour
			// 4, so plain text shows white, and the footer closes the document group.
			richTextBox1.Rtf = header + sb.ToString() + footer;
		}

		delegate void WriteLineDelegate(string text);
		private void WriteLine(string text)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new WriteLineDelegate(this.WriteLine), text);
				return;
			}
			while (sb.Length > maxLength) StripWord(); 
			sb.Append(text);
			// Unlike Write, ends the text with an RTF paragraph break.
			sb.Append(@"\par" + "\r\n");
			richTextBox1.Rtf = header + sb.ToString() + footer;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// Runs on the UI thread every 200 ms, so text idle for over 500 ms reaches the box
			// even when no new trace call forces a flush.
			CommunicationTrace.FlushIfOlder(new TimeSpan(0, 0, 0, 0, 500));
		}

		protected override void Dispose(bool disposing)
		{
			// A viewer disposed while started leaves the trace first.
			if (disposing) Stop();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// The timer is enabled here, so age-based flushing runs even before Start.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.BackColor = System.Drawing.Color.Black;
			this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox1.DetectUrls = false;
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.ForeColor = System.Drawing.Color.White;
			this.richTextBox1.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(150, 150);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 200;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// CommunicationTraceViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBox1);
			this.Name = "CommunicationTraceViewer";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
