/// <summary>
/// Lazily creates one shared T for each closed type. For reference types, the first read of
/// instance calls new T() and stores the result, and later reads return that same object.
/// </summary>
public abstract class PureSingleton<T> where T : new()
{
    static T _instance;

    protected PureSingleton()
    {
    }

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                T zero;
                if (default(T) != null)
                {
                    zero = default(T);
                }
                else
                {
                    zero = new T();
                }
                _instance = zero;
            }
            return _instance;
        }
    }
}
