namespace GarriTor.Rtp
{
	/// <summary>
	/// Result of an SRTP operation; the values are libsrtp's srtp_err_status_t.
	/// </summary>
	public enum SRtpStatusCode
	{
		/// <summary>Nothing to report.</summary>
		None = 0,
		/// <summary>Unspecified failure.</summary>
		Fail = 1,
		/// <summary>Unsupported parameter.</summary>
		BadParameter = 2,
		/// <summary>Could not allocate memory.</summary>
		AllocationFailed = 3,
		/// <summary>Could not deallocate properly.</summary>
		DeallocationFailed = 4,
		/// <summary>Could not initialize.</summary>
		InitializationFailed = 5,
		/// <summary>Cannot process as much data as requested.</summary>
		Terminus = 6,
		/// <summary>Authentication failure.</summary>
		AuthenticationFailed = 7,
		/// <summary>Cipher failure.</summary>
		CipherFailed = 8,
		/// <summary>Replay check failed (bad index).</summary>
		ReplayFailed = 9,
		/// <summary>Replay check failed (index too old).</summary>
		ReplayOld = 10,
		/// <summary>Algorithm failed its test routine.</summary>
		AlgorithmFailed = 11,
		/// <summary>Unsupported operation.</summary>
		NoSuchOperation = 12,
		/// <summary>No appropriate context found.</summary>
		NoContext = 13,
		/// <summary>Unable to perform the desired validation.</summary>
		CannotCheck = 14,
		/// <summary>The key cannot be used any more.</summary>
		KeyExpired = 15,
		/// <summary>Error in use of a socket.</summary>
		SocketError = 16,
		/// <summary>Error in use of POSIX signals.</summary>
		SignalError = 17,
		/// <summary>Nonce check failed.</summary>
		NonceBad = 18,
		/// <summary>Could not read data.</summary>
		ReadFailed = 19,
		/// <summary>Could not write data.</summary>
		WriteFailed = 20,
		/// <summary>Error parsing data.</summary>
		ParseError = 21,
		/// <summary>Error encoding data.</summary>
		EncodeError = 22,
		/// <summary>Error while using semaphores.</summary>
		SemaphoreError = 23,
		/// <summary>Error while using pfkey.</summary>
		PfkeyError = 24,
		/// <summary>The MKI in the packet is not valid.</summary>
		BadMki = 25,
		/// <summary>The packet index is too old to consider.</summary>
		PacketIndexOld = 26,
		/// <summary>The packet index advanced; the keys must be renewed.</summary>
		PacketIndexAdvanced = 27
	}
}
