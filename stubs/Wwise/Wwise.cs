// Stand-in for the Wwise sound engine's Unity integration (AK.Wwise). Plain: nothing is heard;
// each call writes one line naming what was posted, loaded or set, so a run shows what would be heard.
namespace AK.Wwise
{
    public abstract class BaseType
    {
        public string Name;

        public override string ToString() => Name;
    }

    public class Event : BaseType
    {
        public void Post(UnityEngine.GameObject gameObject) => System.Console.WriteLine($"Wwise: post {Name} on {gameObject.name}");
    }

    public class Bank : BaseType
    {
        public void Load() => System.Console.WriteLine($"Wwise: load bank {Name}");
    }

    public class State : BaseType
    {
        public void SetValue() => System.Console.WriteLine($"Wwise: set state {Name}");
    }
}
