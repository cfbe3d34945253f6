/*
 * Describes a WebSocket frame: the FIN bit and three reserved bits, an opcode whose values are the
 * standard frame opcodes, the payload, and serialization to bytes.
 */
namespace HttpServer.WebSocket
{
    public enum OpCode : byte
    {
        Continuation = 0x0,
        Text = 0x1,
        Binary = 0x2,
        Close = 0x8,
        Ping = 0x9,
        Pong = 0xA
    }

    public interface IWebSocketFrame
    {
        bool Fin { get; set; }
        bool Rsv1 { get; set; }
        bool Rsv2 { get; set; }
        bool Rsv3 { get; set; }
        OpCode OpCode { get; set; }
        byte[] Payload { get; set; }
        byte[] ToByteArray();
        bool IsComplete { get; }
    }
}
