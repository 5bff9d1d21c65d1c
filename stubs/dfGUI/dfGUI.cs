// Stand-in for Daikon Forge GUI (dfGUI): controls are components that keep their state (text,
// visibility, value, sprite); nothing is drawn. The host's click raises Click.
using UnityEngine;

public class dfMouseEventArgs { }

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

public class dfControl : MonoBehaviour
{
    public bool IsVisible = true;
    public bool IsEnabled = true;
    public int ZOrder;
    public Vector3 Position;

    public event MouseEventHandler Click;

    /// <summary>The host's click: raises Click on a visible, enabled control.</summary>
    public void PerformClick()
    {
        if (!IsVisible || !IsEnabled) return;
        OnClick();
        if (Click != null) Click(this, new dfMouseEventArgs());
    }

    protected virtual void OnClick() { }
}

public class dfLabel : dfControl
{
    public string Text = "";
}

public class dfButton : dfControl
{
    public string Text = "";
}

public class dfCheckbox : dfControl
{
    bool isChecked;
    public string Text = "";

    public event PropertyChangedEventHandler<bool> CheckChanged;

    /// <summary>Setting a new value raises CheckChanged.</summary>
    public bool IsChecked
    {
        get { return isChecked; }
        set
        {
            if (isChecked == value) return;
            isChecked = value;
            if (CheckChanged != null) CheckChanged(this, value);
        }
    }

    protected override void OnClick() { IsChecked = !IsChecked; }
}

public class dfPanel : dfControl
{
    public string BackgroundSprite = "";
}

public class dfScrollPanel : dfControl { }

public class dfProgressBar : dfControl
{
    public float Value;
}

public class dfSprite : dfControl
{
    public string SpriteName = "";
    public float Opacity = 1f;
}

public class dfSpriteAnimation : MonoBehaviour
{
    public bool IsPlaying;

    public void Play() { IsPlaying = true; }
}
