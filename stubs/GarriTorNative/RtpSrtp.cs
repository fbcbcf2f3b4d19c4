// The native SRTP half is not a stand-in: it is Debian's libsrtp2 (package libsrtp2-1), called through DllImport
// under libsrtp's own function names, with srtp_policy_t laid out as in libsrtp 2.5's srtp.h.
using System.Runtime.InteropServices;
using GarriTor.Rtp;

/// <summary>libsrtp's session (srtp_ctx_t), only ever held by pointer.</summary>
internal struct srtp_ctx_t
{
}

/// <summary>Holds the libsrtp session of an SRtpSession.</summary>
internal unsafe struct InternalSRTPSession
{
    public srtp_ctx_t* __impl;
}

internal enum srtp_ssrc_type_t
{
    ssrc_undefined = 0,
    ssrc_specific = 1,
    ssrc_any_inbound = 2,
    ssrc_any_outbound = 3
}

internal struct srtp_ssrc_t
{
    public srtp_ssrc_type_t type;
    public uint value;
}

internal struct srtp_crypto_policy_t
{
    public uint cipher_type;
    public int cipher_key_len;
    public uint auth_type;
    public int auth_key_len;
    public int auth_tag_len;
    public int sec_serv;
}

/// <summary>128 bytes on 64-bit: C's unsigned long is pointer-sized there (LP64).</summary>
internal unsafe struct srtp_policy_t
{
    public srtp_ssrc_t ssrc;
    public srtp_crypto_policy_t rtp;
    public srtp_crypto_policy_t rtcp;
    public byte* key;
    public void* keys;
    public nuint num_master_keys;
    public void* deprecated_ekt;
    public nuint window_size;
    public int allow_repeat_tx;
    public int* enc_xtn_hdr;
    public int enc_xtn_hdr_count;
    public srtp_policy_t* next;
}

internal static unsafe partial class NativeMethods
{
    const string Srtp = "libsrtp2.so.1";

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_init();

    // The callers pass the literal 0 (no policy): the session starts without streams.
    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_create(srtp_ctx_t** session, nint policy);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_dealloc(srtp_ctx_t* session);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_add_stream(srtp_ctx_t* session, srtp_policy_t* policy);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_remove_stream(srtp_ctx_t* session, uint ssrc);

    [DllImport(Srtp)]
    public static extern void srtp_crypto_policy_set_rtp_default(srtp_crypto_policy_t* p);

    [DllImport(Srtp)]
    public static extern void srtp_crypto_policy_set_rtcp_default(srtp_crypto_policy_t* p);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_protect(srtp_ctx_t* session, void* rtp, int* length);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_unprotect(srtp_ctx_t* session, void* srtp, int* length);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_protect_rtcp(srtp_ctx_t* session, void* rtcp, int* length);

    [DllImport(Srtp)]
    public static extern SRtpStatusCode srtp_unprotect_rtcp(srtp_ctx_t* session, void* srtcp, int* length);
}
