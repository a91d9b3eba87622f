// Stand-in for Belikov.GenuineChannels' security sessions and zero-proof authorization (ZPA): global keys,
// the scope that makes messages carry a login proof, and the client and server key providers.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Belikov.GenuineChannels.Security
{
	using Belikov.GenuineChannels.Security.ZeroProofAuthorization;

	public static class SecuritySessionServices
	{
		private static readonly Dictionary<string, KeyProvider_ZpaClient> _keys = new Dictionary<string, KeyProvider_ZpaClient>();

		public static void SetGlobalKey(string name, KeyProvider_ZpaClient keyProvider)
		{
			lock (_keys)
				_keys[name] = keyProvider;
		}

		internal static KeyProvider_ZpaClient GetGlobalKey(string name)
		{
			lock (_keys)
			{
				KeyProvider_ZpaClient key;
				_keys.TryGetValue(name, out key);
				return key;
			}
		}
	}

	public class SecuritySessionParameters
	{
		public SecuritySessionParameters(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>
	/// While alive, messages sent on this thread use the named global key: the first one on a connection (or
	/// after the key's login or password changed) proves them to the server.
	/// </summary>
	public class SecurityContextKeeper : IDisposable
	{
		[ThreadStatic]
		private static SecuritySessionParameters _current;
		private readonly SecuritySessionParameters _previous;

		public SecurityContextKeeper(SecuritySessionParameters parameters)
		{
			_previous = _current;
			_current = parameters;
		}

		internal static SecuritySessionParameters Current
		{
			get { return _current; }
		}

		public void Dispose()
		{
			_current = _previous;
		}
	}
}

namespace Belikov.GenuineChannels.Security.ZeroProofAuthorization
{
	public enum ZpaFeatureFlags
	{
		None = 0,
	}

	/// <summary>The client's login and password; the password itself never goes on the wire.</summary>
	public class KeyProvider_ZpaClient
	{
		public KeyProvider_ZpaClient(ZpaFeatureFlags flags, string login, string password)
		{
			Login = login;
			Password = password;
		}

		public string Login { get; set; }
		public string Password { get; set; }
	}

	/// <summary>
	/// Server side (the stand-in's own API): proof = HMAC-SHA256 keyed by the password verifier
	/// (SHA-256 of the UTF-8 password) over the session nonce and the UTF-8 login.
	/// </summary>
	public class KeyProvider_ZpaServer
	{
		private readonly Func<string, byte[]> _getVerifier;
		private readonly string _refusal;

		/// <param name="getVerifier">The verifier of a login, or null for an unknown login; it may throw to refuse with its own message.</param>
		/// <param name="refusal">The message for an unknown login or a wrong password.</param>
		public KeyProvider_ZpaServer(Func<string, byte[]> getVerifier, string refusal)
		{
			_getVerifier = getVerifier;
			_refusal = refusal;
		}

		public static byte[] MakeVerifier(string password)
		{
			using (SHA256 sha = SHA256.Create())
				return sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? ""));
		}

		internal static byte[] MakeProof(byte[] verifier, byte[] nonce, string login)
		{
			byte[] loginBytes = Encoding.UTF8.GetBytes(login);
			byte[] data = new byte[nonce.Length + loginBytes.Length];
			nonce.CopyTo(data, 0);
			loginBytes.CopyTo(data, nonce.Length);
			using (HMACSHA256 hmac = new HMACSHA256(verifier))
				return hmac.ComputeHash(data);
		}

		/// <summary>Null if the proof is right, else the message to refuse with.</summary>
		internal string Check(string login, byte[] nonce, byte[] proof)
		{
			byte[] verifier;
			try
			{
				verifier = _getVerifier(login);
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			if (verifier == null)
				return _refusal;
			byte[] expected = MakeProof(verifier, nonce, login);
			int diff = expected.Length ^ proof.Length;
			for (int i = 0; i < expected.Length && i < proof.Length; i++)
				diff |= expected[i] ^ proof[i];
			return diff == 0 ? null : _refusal;
		}
	}
}
