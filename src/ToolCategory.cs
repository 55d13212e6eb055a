/*
 * Category of a tool; the tools keep arrays of it that nothing reads yet.
 */
public enum ToolCategory
{
}
