/*
 * A text box that holds back TextChanged while the user types. Each key press restarts a timer.
 * TextChanged is raised only when one of these happens: the timer runs out, Return or Ctrl+Space
 * is pressed, the text ends in a line break or tab, or the change did not come from typing. Before
 * raising it, the text may be swapped for multi-line clipboard text that starts with it.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Threading;
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation
{
  public class DelayTextBox : TextBox
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(DelayTextBox));

    private readonly System.Timers.Timer _delayTimer;
    private bool _pressedAnyKey = false;
    private bool TimerElapsed = false;

    private static int _thresholdDefault = 1000;
    public static int DelayDefault { get => _thresholdDefault; set => _thresholdDefault = value; }
    public int Delay
    {
      get { if (_delayTimer != null) return (int)_delayTimer.Interval; else return _thresholdDefault; }
      set { if (_delayTimer != null) _delayTimer.Interval = value; }
    }

    public DelayTextBox()
      : base()
    {
      // The interval comes from the static default at construction time, so changing DelayDefault
      // later affects only boxes created afterwards.
      _delayTimer = new System.Timers.Timer(_thresholdDefault);
      _delayTimer.Elapsed += delayTimer_Elapsed;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      // Subscribers are notified on every key press, before the delay handling.
      OnKeyPreviewForLocking();

      if (!_delayTimer.Enabled)
      {
        _delayTimer.Enabled = true;
      }
      else
      {
        // Switching the timer off and on restarts its countdown, so the delay is measured from the
        // last key press.
        _delayTimer.Enabled = false;
        _delayTimer.Enabled = true;
      }

      _pressedAnyKey = true;

      base.OnKeyPress(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.KeyCode == Keys.Return || (e.Control && e.KeyCode == Keys.Space))
      {
        DebugCTTools.WriteLine4Debug("Force DelayTextBox.OnTextChanged()".PadRight(80, '#'));
        _delayTimer.Enabled = false;
        ExecuteOnTextChanged(e);
      }
    }

    protected override void OnTextChanged(EventArgs e)
    {
      bool forceTextChange = this.Text.EndsWith("\r") || this.Text.EndsWith("\n") || this.Text.EndsWith("\t");
      if (forceTextChange)
      {
        DebugCTTools.WriteLine4Debug("Force Text Changed: " + this.Text);
      }

      // A change with no key press since the last raise, such as text set from code, passes
      // straight through; typed changes wait for the timer.
      if (TimerElapsed || !_pressedAnyKey || forceTextChange)
      {
        ExecuteOnTextChanged(e);
      }

    }

    private void ExecuteOnTextChanged(EventArgs e)
    {
      var text = this.Text;
      if (!string.IsNullOrWhiteSpace(text))
      {
        try
        {
          if (Clipboard.ContainsText())
          {
            var clipboardText = Clipboard.GetText();
            if (clipboardText.Contains("\r") || clipboardText.Contains("\n"))
            {
              // Example: with typed text "Hello" and clipboard text "Hello\r\nworld.", the line
              // break becomes a space and the trailing dot is trimmed, giving a value that starts
              // with "Hello" and therefore replaces it.
              var cbText = clipboardText.Replace("\r\n", " ").Replace("\n", " ").ReduceString(1000).Trim(' ', '.');
              if (cbText.StartsWith(this.Text) && cbText != text)
              {
                this.Text = cbText;
                DebugCTTools.WriteLine4Debug("DelayTextBox.OnTextChanged() use Clipboard:" + cbText);
              }
            }
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }

      // The flags are cleared so that the next typed change waits for the timer again.
      TimerElapsed = false;
      _pressedAnyKey = false;
      base.OnTextChanged(e);
    }

    public delegate void DelayOverHandler();

    public void DelayOver()
    {
      OnTextChanged(new EventArgs());
    }

    private void delayTimer_Elapsed(object sender, EventArgs e)
    {
      try
      {
        // The timer is stopped first so it does not fire again. Elapsed runs off the UI thread,
        // which is why the callback goes through Invoke.
        _delayTimer.Enabled = false;
        TimerElapsed = true;
        this.Invoke(new DelayOverHandler(DelayOver));
      }
      catch (Exception ex)
      {
        DebugCTTools.WriteLine4Debug(ex.ToString());
      }
    }

    public void Join()
    {
      // Polls every 10 ms until the timer has elapsed or been stopped.
      while (!TimerElapsed && _delayTimer.Enabled)
        Thread.Sleep(10);
    }

    public event EventHandler KeyPreviewForLocking;

    protected virtual void OnKeyPreviewForLocking()
    {
      KeyPreviewForLocking?.Invoke(this, EventArgs.Empty);
    }
  }
}
