/*
 * Lists the camera series values, with None as the last member.
 */
namespace Spark.Cameras
{
    public enum CameraSeries
    {
        Norvaren,
        Kiara,
        Mira,
        Lumina,
        DomeSmart,
        BulletSmart,
        Norvaren2,
        None
    }
}
