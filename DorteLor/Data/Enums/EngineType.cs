/*
 * Engine kinds as byte codes; Diesel and Electric share the code 1.
 */
namespace DorteLor.Data.Enums
{
    public enum EngineType : byte
    {
        Steam = 0,
        Diesel = 1,
        Electric = 1,
        Other = 9
    }

}
