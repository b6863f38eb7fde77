// Stand-in for Easy Save's ES3Types namespace: the scripts only name it in a using directive.
namespace ES3Types
{
    public class ES3Type { }
}
