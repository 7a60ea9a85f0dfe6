// Stand-in for the DOTween plug-in: the scripts import its namespace but call nothing in it.
namespace DG.Tweening
{
    internal static class DOTween { }
}
