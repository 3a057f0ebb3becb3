/*
 * Contract with one method that takes a resource string for the language.
 */
namespace VALSAVIK
{
    internal interface ILanguage
    {
        void setLanguage(string zdroj_resource);
    }
}
