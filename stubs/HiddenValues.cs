// Plain stand-ins for the lookups that hide the code's own strings and constants. They decode
// nothing: cp gives its number as text and cs gives its number.
public static class StringLookup
{
    public static string cp(int n)
    {
        return n.ToString();
    }
}

public static class ConstantTable
{
    public static int cs(int n)
    {
        return n;
    }
}
