/*
 * Declares a GateEntry subclass that adds no members of its own.
 */
using SelveLix;
using SelveLix.Data;
using System.Security.Cryptography;

public class GateManager4Dranenex : GateEntry
{

}
