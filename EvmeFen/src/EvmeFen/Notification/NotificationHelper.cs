/*
 * Static entry points that open the notification popup and two intro overlays, one for the
 * register columns and one for the Life Hub tab. Each intro's window and state are kept in static
 * fields, with no locking. Both intros go through IntroOverlayCoordinator: a request passes a
 * token, a priority, a show callback and a pause callback. Every exit from a show callback,
 * including a normal close, reports NotifyClosed, while the pause callbacks unhook the Closed
 * handler first so pausing does not report it. Whether each intro was dismissed is stored in one
 * INI file under the common application data folder.
 */
using EvmeFen.LifeHub.Views;
using Garmevo.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Notification.Views;
using Garmevo.Interface;
using Garmevo.Interface.IniReader;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

namespace EvmeFen.Notification
{
  public class NotificationHelper
  {
    /// <summary>
    /// Appended directly to the common application data folder path, which is why it starts with a
    /// backslash.
    /// </summary>
    private const String GARMEVO_INI_PATH = @"\Quicken\Config\Garmevo.ini";
    private const String REGISTER_COLUMNS_SECTION = "RegisterColumns";
    private const String INTRO_NEEDED_KEY = "IntroNeeded";
    private const String LIFE_HUB_SECTION = "LifeHub";
    private const String LIFE_HUB_NAV_TAB_INTRO_SHOWN_KEY = "NavTabIntroShown";
    /// <summary>
    /// Identity-only objects that tie each Request to its matching Withdraw for one intro.
    /// </summary>
    private static readonly object LifeHubIntroToken = new object();
    private static readonly object RegisterColumnsIntroToken = new object();

    private static RegisterColumnsIntro registerColumnsIntro;
    /// <summary>
    /// True between the intro window's Closing and Closed events; show and move calls are ignored
    /// while it is set, so a closing window is neither reused nor raced.
    /// </summary>
    private static Boolean registerColumnsIntroClosing;
    /// <summary>
    /// Last anchor handed in, kept so an intro created later on the idle dispatcher opens at the
    /// newest position rather than the first one.
    /// </summary>
    private static Int32 registerColumnsAnchorX;
    private static Int32 registerColumnsAnchorY;
    private static LifeHubNavTabIntro lifeHubNavTabIntro;

    /// <summary>
    /// Shows the popup modelessly at the anchor; the popup closes itself when it loses focus or is
    /// deactivated.
    /// </summary>
    public static void ShowNotifications( string notificationData, int xLocation, int yLocation )
    {
      var notificationPopup = new NotificationPopup( notificationData, xLocation, yLocation );

      ModalDialogHelper.SetParent( notificationPopup, true );
      notificationPopup.WindowStartupLocation = WindowStartupLocation.Manual;
      notificationPopup.Show();
    }

    /// <summary>
    /// Records the anchor first; if an intro window already exists only its anchor moves. On any
    /// exception both state fields are reset so the next call can try again.
    /// </summary>
    public static void ShowRegisterColumnsIntro( int xLocation, int yLocation )
    {
      try
      {
        registerColumnsAnchorX = xLocation;
        registerColumnsAnchorY = yLocation;

        if (registerColumnsIntro != null)
        {
          registerColumnsIntro.UpdateAnchor(xLocation, yLocation);
          return;
        }

        // A request made while the old window is closing is dropped instead of racing its Closed
        // handler.
        if (registerColumnsIntroClosing)
        {
          return;
        }

        RequestShowRegisterColumnsIntro();
      }
      catch (Exception)
      {
        registerColumnsIntroClosing = false;
        registerColumnsIntro = null;
      }
    }

    private static void RequestShowRegisterColumnsIntro()
    {
      // Defers the coordinator request to ApplicationIdle priority on the current thread's
      // dispatcher, so it runs after pending input and layout work.
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
      {
        IntroOverlayCoordinator.Request(RegisterColumnsIntroToken, IntroPriority.Normal, CreateAndShowRegisterColumnsIntro, PauseRegisterColumnsIntro);
      }));
    }

    private static void CreateAndShowRegisterColumnsIntro()
    {
      // Dismissal is checked again here because the setting may change between request and show;
      // declining still reports NotifyClosed.
      if (IsRegisterColumnsIntroDismissed())
      {
        IntroOverlayCoordinator.NotifyClosed();
        return;
      }

      try
      {
        registerColumnsIntro = new RegisterColumnsIntro(registerColumnsAnchorX, registerColumnsAnchorY);
        registerColumnsIntro.Closing += new System.ComponentModel.CancelEventHandler(RegisterColumnsIntro_Closing);
        registerColumnsIntro.Closed += new EventHandler(RegisterColumnsIntro_Closed);
        ModalDialogHelper.SetParent(registerColumnsIntro, true);
        registerColumnsIntro.WindowStartupLocation = WindowStartupLocation.Manual;
        registerColumnsIntro.Show();
        // Needed because RegisterColumnsIntro.Move does nothing until the window is loaded and
        // visible, so the constructor's positioning has no effect.
        registerColumnsIntro.UpdateAnchor(registerColumnsAnchorX, registerColumnsAnchorY);
      }
      catch (Exception)
      {
        registerColumnsIntroClosing = false;
        registerColumnsIntro = null;
        IntroOverlayCoordinator.NotifyClosed();
      }
    }

    public static Boolean IsRegisterColumnsIntroDismissed()
    {
      try
      {
        // A missing key defaults to 1, so the intro counts as dismissed only when IntroNeeded is
        // explicitly 0; read errors count as not dismissed.
        return GetRegisterColumnsIntroIni().ReadInt(INTRO_NEEDED_KEY, REGISTER_COLUMNS_SECTION, 1) == 0;
      }
      catch (Exception)
      {
      }

      return false;
    }

    public static void MarkRegisterColumnsIntroDismissed()
    {
      try
      {
        GetRegisterColumnsIntroIni().Write(INTRO_NEEDED_KEY, "0", REGISTER_COLUMNS_SECTION);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Stores the anchor even when no window exists, so a pending idle request still shows at the
    /// newest position.
    /// </summary>
    public static void MoveRegisterColumnsIntro(int xLocation, int yLocation)
    {
      try
      {
        if (registerColumnsIntroClosing)
        {
          return;
        }

        registerColumnsAnchorX = xLocation;
        registerColumnsAnchorY = yLocation;
        registerColumnsIntro?.UpdateAnchor(xLocation, yLocation);
      }
      catch (Exception)
      {
      }
    }

    public static void CloseRegisterColumnsIntro()
    {
      // Withdraws first and outside the try, so a queued request is dropped even when no window is
      // open.
      IntroOverlayCoordinator.Withdraw(RegisterColumnsIntroToken);

      try
      {
        if (registerColumnsIntroClosing || registerColumnsIntro == null)
        {
          return;
        }

        // The field is cleared before Close, so the Closed handler's sender check no longer
        // matches; that handler still resets the closing flag and reports NotifyClosed.
        var intro = registerColumnsIntro;
        registerColumnsIntro = null;
        intro.Close();
      }
      catch (Exception)
      {
        registerColumnsIntroClosing = false;
        registerColumnsIntro = null;
      }
    }

    private static void RegisterColumnsIntro_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
    {
      registerColumnsIntroClosing = true;
    }

    /// <summary>
    /// Unhooks both handlers, clears the field only if it still points at this window, then tells
    /// the coordinator the intro is gone.
    /// </summary>
    private static void RegisterColumnsIntro_Closed(Object sender, EventArgs e)
    {
      registerColumnsIntroClosing = false;

      if (sender is RegisterColumnsIntro intro)
      {
        intro.Closing -= new System.ComponentModel.CancelEventHandler(RegisterColumnsIntro_Closing);
        intro.Closed -= new EventHandler(RegisterColumnsIntro_Closed);
      }

      if (registerColumnsIntro == sender)
      {
        registerColumnsIntro = null;
      }

      IntroOverlayCoordinator.NotifyClosed();
    }

    /// <summary>
    /// Pause callback: both handlers are removed before Close, so pausing neither sets the closing
    /// flag nor reports NotifyClosed; the stored anchor is left for a later show.
    /// </summary>
    private static void PauseRegisterColumnsIntro()
    {
      if (registerColumnsIntro == null)
      {
        return;
      }

      var intro = registerColumnsIntro;
      registerColumnsIntro = null;

      intro.Closing -= new System.ComponentModel.CancelEventHandler(RegisterColumnsIntro_Closing);
      intro.Closed -= new EventHandler(RegisterColumnsIntro_Closed);

      try
      {
        intro.Close();
      }
      catch (Exception)
      {
      }
    }

    private static IniParser GetRegisterColumnsIntroIni()
    {
      return new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GARMEVO_INI_PATH);
    }

    /// <summary>
    /// The opposite sense to the register-columns key: NavTabIntroShown defaults to 0 and any
    /// nonzero value means dismissed; read errors count as not dismissed.
    /// </summary>
    public static Boolean IsLifeHubNavTabIntroDismissed()
    {
      try
      {
        return GetGarmevoIni().ReadInt(LIFE_HUB_NAV_TAB_INTRO_SHOWN_KEY, LIFE_HUB_SECTION, 0) != 0;
      }
      catch (Exception)
      {
      }

      return false;
    }

    public static void MarkLifeHubNavTabIntroDismissed()
    {
      try
      {
        GetGarmevoIni().Write(LIFE_HUB_NAV_TAB_INTRO_SHOWN_KEY, "1", LIFE_HUB_SECTION);
      }
      catch (Exception)
      {
      }
    }

    public static void ShowLifeHubNavTabIntro(int tabCenterX, int tabBottom)
    {
      // Dismissal is checked only here, at request time, not again in the show callback.
      if (lifeHubNavTabIntro != null || IsLifeHubNavTabIntroDismissed())
      {
        return;
      }

      // Low priority; the tab position is captured by the lambda when the request is made.
      IntroOverlayCoordinator.Request(
        LifeHubIntroToken,
        IntroPriority.Low,
        () => CreateAndShowLifeHubNavTabIntro(tabCenterX, tabBottom),
        PauseLifeHubNavTabIntro);
    }

    private static void CreateAndShowLifeHubNavTabIntro(int tabCenterX, int tabBottom)
    {
      try
      {
        lifeHubNavTabIntro = new LifeHubNavTabIntro();
        lifeHubNavTabIntro.Closed += LifeHubNavTabIntro_Closed;

        ModalDialogHelper.SetParent(lifeHubNavTabIntro, true);
        lifeHubNavTabIntro.WindowStartupLocation = WindowStartupLocation.Manual;
        lifeHubNavTabIntro.Show();

        lifeHubNavTabIntro.Move(tabCenterX, tabBottom);
      }
      catch (Exception)
      {
        lifeHubNavTabIntro = null;
        IntroOverlayCoordinator.NotifyClosed();
      }
    }

    public static void CloseLifeHubNavTabIntro()
    {
      // Unlike the register-columns close, the field is not cleared here; the Closed handler
      // clears it and reports NotifyClosed.
      IntroOverlayCoordinator.Withdraw(LifeHubIntroToken);
      lifeHubNavTabIntro?.Close();
    }

    private static void LifeHubNavTabIntro_Closed(Object sender, EventArgs e)
    {
      lifeHubNavTabIntro = null;
      IntroOverlayCoordinator.NotifyClosed();
    }

    /// <summary>
    /// Unhooks Closed before closing, so a pause does not report NotifyClosed to the coordinator.
    /// </summary>
    private static void PauseLifeHubNavTabIntro()
    {
      if (lifeHubNavTabIntro == null)
      {
        return;
      }

      var msg = lifeHubNavTabIntro;
      lifeHubNavTabIntro = null;

      msg.Closed -= LifeHubNavTabIntro_Closed;

      try
      {
        msg.Close();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Builds the same path as GetRegisterColumnsIntroIni; both intros share one file and use
    /// different sections.
    /// </summary>
    private static IniParser GetGarmevoIni()
    {
      return new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GARMEVO_INI_PATH);
    }

  }
}
