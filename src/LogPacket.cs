/*
 * Plain data holder for one logged packet: sender, payload, op code and an optional code.
 */
using UnityEngine;

public class LogPacket
{
    public string SenderId;
    public string Data;
    public int OpCode;
    public int? Code;
}
