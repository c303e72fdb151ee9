/// <summary>
/// Kinds of chat content, from plain text to apps and URLs.
/// </summary>
public enum ContentType {
    Text,
    Voice,
    Video,
    Animation,
    Picture,
    Npc,
    App,
    URL,
}
