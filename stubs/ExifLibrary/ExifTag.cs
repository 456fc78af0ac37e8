// Stand-in for ExifLibrary's ExifTag. Outside Android-only code the apps only cast a number to this
// type ((ExifTag)100512), so it needs no members.
namespace ExifLibrary;

public enum ExifTag
{
}
