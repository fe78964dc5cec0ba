/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
namespace Paynetz
{
    public class MyClass
    {
        public MyClass() { }
    }
}
