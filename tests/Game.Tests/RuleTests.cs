/*
 * Checks input rules and the package header format directly, without a running engine. The phone
 * and password rules are table-driven through Theory rows. The packet test encodes a header,
 * checks its bytes, then decodes them back.
 */
using MileFen.ReadBirthday;
using Pomelo.DotNetClient;
using Xunit;

// Rules the jobs rest on that need no running engine.
public class RuleTests
{
    [Theory]
    [InlineData("13800138000", true)]
    [InlineData("1380013800", false)]     // too short
    [InlineData("12800138000", false)]    // no such prefix
    [InlineData("1380013800a", false)]
    [InlineData("135001380001", false)]   // a twelfth digit
    public void PhoneRuleUsedByLoginAndRegister(string phone, bool valid)
    {
        // Eleven digits with a known prefix pass; ten digits, an unlisted prefix, a letter or a
        // twelfth digit all fail.
        Assert.Equal(valid, StringUitl.CheckPhoneRule(phone));
    }

    [Theory]
    [InlineData("abc12345", false)]
    [InlineData("abc#12345", true)]
    [InlineData("a.b", true)]
    public void PasswordSpecialCharacters(string password, bool special)
    {
        Assert.Equal(special, StringUitl.CheckSpechars(password));
    }

    [Fact]
    public void PackageHeaderIsTypeThenBigEndianLength()
    {
        // Worked example: the type byte is 4, then 300 as three big-endian bytes gives 0x00, 0x01,
        // 0x2C.
        byte[] bytes = PackageProtocol.encode(PackageType.PKG_DATA, new byte[300]);
        Assert.Equal(new byte[] { 4, 0, 1, 0x2C }, bytes.Take(4).ToArray());
        Package p = PackageProtocol.decode(bytes);
        Assert.Equal(PackageType.PKG_DATA, p.type);
        Assert.Equal(300, p.length);
        // A handshake with no body encodes as type 1 followed by a zero length.
        Assert.Equal(new byte[] { 1, 0, 0, 0 }, PackageProtocol.encode(PackageType.PKG_HANDSHAKE));
    }
}
