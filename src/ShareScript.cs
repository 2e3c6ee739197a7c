/// <summary>
/// Shares the image at path through Plugin_Miririo, passing ShareHome.ifTimeLine along.
/// </summary>
public static class ShareScript
{
    public static void ShareImage(string path)
    {
        Plugin_Miririo.Instance.SharePNG(path, ShareHome.ifTimeLine);
    }
}
