/// <summary>What a chat command hands back to be kept (no command keeps one yet).</summary>
internal abstract class CacheItem {
}
