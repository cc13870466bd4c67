// Stand-in for FormsControls.Base (page animations): the types only; pages change without animation.
namespace FormsControls.Base
{
    public interface IAnimationPage
    {
    }

    public interface IPageAnimation
    {
    }

    public enum AnimationDuration
    {
        Zero,
        None,
        Short
    }

    public enum AnimationSubtype
    {
        Default,
        None
    }

    public class SlidePageAnimation : IPageAnimation
    {
        public AnimationDuration Duration { get; set; }
        public AnimationSubtype Subtype { get; set; }
    }

    public class EmptyPageAnimation : IPageAnimation
    {
    }
}
