/*
 * Extension methods that give SFML texts and shapes a shared look. Texts get the font stored under
 * the "joystix" key in the asset manager, plus a size and outline, and are centered on their own
 * bounds. Collider shapes get an outline color for their kind, then the common collider step,
 * which clears the fill and sets a 1-pixel outline only when the MODE environment variable is DEV.
 */
using SFML.Graphics;
using SFML.System;

public static class DrawUtils
{
    public static void AddNameTagStyling(this Text nameTag)
    {
        nameTag.Font = Manager.AssetManager.Instance.Fonts["joystix"];
        // Alpha 50 out of 255 leaves the tag mostly see-through, and the outline uses the same
        // alpha.
        nameTag.FillColor = new Color(Color.White) { A = 50 };
        nameTag.OutlineColor = new Color(Color.Black) { A = 50 };
        nameTag.OutlineThickness = 1;
        nameTag.CharacterSize = 12;
        // This runs after the font and size are set, since the bounds depend on them; half the
        // width and height puts Position at the text's center.
        nameTag.Origin = new Vector2f(nameTag.GetGlobalBounds().Width / 2.0F, nameTag.GetGlobalBounds().Height / 2.0F);
    }

    public static void AddColliderStyling(this RectangleShape collider)
    {
        collider.OutlineColor = Color.Red;
        AddBasicColliderStyling(collider);
    }

    public static void AddGravityColliderStyling(this CircleShape collider)
    {
        collider.OutlineColor = Color.Blue;
        AddBasicColliderStyling(collider);
    }

    public static void AddColliderStyling(this CircleShape collider)
    {
        collider.OutlineColor = Color.Red;
        AddBasicColliderStyling(collider);
    }

    public static void AddSoundColliderStyling(this CircleShape collider)
    {
        collider.OutlineColor = Color.Green;
        AddBasicColliderStyling(collider);
    }

    public static void AddBasicColliderStyling(this Shape collider)
    {
        // Outside DEV the thickness is left as it was, so with Program setting MODE to PRODUCTION
        // no outline width is set here.
        if (System.Environment.GetEnvironmentVariable("MODE") == "DEV")
            collider.OutlineThickness = 1;
        collider.FillColor = Color.Transparent;
    }

    public static void AddHeadlineStyling(this Text headline)
    {
        headline.Font = Manager.AssetManager.Instance.Fonts["joystix"];
        headline.OutlineColor = Color.Black;
        headline.OutlineThickness = 2;
        headline.CharacterSize = 100;
        headline.Origin = new Vector2f(headline.GetGlobalBounds().Width / 2.0F, headline.GetGlobalBounds().Height / 2.0F);
    }

    public static void AddHeadline2Styling(this Text headline)
    {
        headline.Font = Manager.AssetManager.Instance.Fonts["joystix"];
        headline.OutlineColor = Color.Black;
        headline.OutlineThickness = 2;
        headline.CharacterSize = 25;
        headline.Origin = new Vector2f(headline.GetGlobalBounds().Width / 2.0F, headline.GetGlobalBounds().Height / 2.0F);
    }
}
