namespace GarriTor.Decoder
{
    /// <summary>
    /// VP9 decoder over the same native VP8/VP9 engine as VP8Decoder, which takes one frame per Transform.
    /// </summary>
    public class VP9Decoder : VP8Decoder
    {
    }
}
