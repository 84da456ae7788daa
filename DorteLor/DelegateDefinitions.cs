/*
 * Callback signatures that report a sound project outcome with a flag and a message.
 */
namespace DorteLor
{
    public delegate void SoundProjectSoundFileHandler(object sender, bool success, string message);
    public delegate void SoundProjectEventHandler(object sender, string msg, bool result);
}
