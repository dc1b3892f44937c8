-- Configuration of the real XMPP server used here: Debian's prosody (apt-get install prosody), not a
-- stand-in. The messenger's and the message center's session (006 UserSession over
-- stubs/Coversant.SoapBox) logs in to it on 127.0.0.1:5222, domain "localhost" (043 Program.COMPONENTS).
-- prosody refuses to run as root: it runs as its own user, with its data in /tmp/quarevia-prosody:
--   install -d -o prosody -g prosody /tmp/quarevia-prosody
--   runuser -u prosody -- prosody --config "$PWD/stubs/Prosody/prosody.cfg.lua" &
-- Users: runuser -u prosody -- prosodyctl --config "$PWD/stubs/Prosody/prosody.cfg.lua" register <user> localhost <password>
-- (for a user of the message center or the messenger, the password its login sends: see README).

pidfile = "/tmp/quarevia-prosody/prosody.pid"
data_path = "/tmp/quarevia-prosody"
log = { info = "/tmp/quarevia-prosody/prosody.log" }

-- Only this machine, only clients.
interfaces = { "127.0.0.1" }
c2s_ports = { 5222 }
modules_disabled = { "s2s" }

modules_enabled = {
	"roster";     -- contact lists
	"saslauth";   -- SASL login (SCRAM-SHA-1, PLAIN)
	"disco";      -- service discovery
	"presence";
	"offline";    -- messages to a user who is not logged in wait for the next login
	"ping";
	"private";    -- private XML storage: the messenger's preferences (006 PreferencesManager)
	"vcard";      -- vCards: the names of the messenger's contacts (006 ContactManager)
	"posix";      -- pid file
}

-- The sessions log in without TLS, so plain SASL is allowed on this loopback-only server.
authentication = "internal_hashed"
c2s_require_encryption = false
allow_unencrypted_plain_auth = true
storage = "internal"
certificates = "/etc/prosody/certs"

VirtualHost "localhost"
