-- Chat server config (Debian's prosody) for the chat job and its tests: 127.0.0.1:5222, plain login without TLS, a multi-user chat component. start.sh beside it runs it.
-- start.sh sets PROSODY_DATA (the folder for accounts, rooms, log and pid) and PROSODY_PLUGINS (this folder, for mod_muc_plain_join).
run_as_root = true
data_path = ENV_PROSODY_DATA
certificates = ENV_PROSODY_DATA .. "/certs"
log = { info = ENV_PROSODY_DATA .. "/prosody.log"; error = ENV_PROSODY_DATA .. "/prosody.err" }

plugin_paths = { ENV_PROSODY_PLUGINS }

interfaces = { "127.0.0.1" }
c2s_ports = { 5222 }
c2s_direct_tls_ports = { }
legacy_ssl_ports = { }

modules_enabled = { "roster"; "saslauth"; "disco"; "ping"; "time"; "version" }
modules_disabled = { "s2s"; "tls" }

authentication = "internal_hashed"
c2s_require_encryption = false
allow_unencrypted_plain_auth = true
allow_registration = false

VirtualHost "localhost"

Component "conference.localhost" "muc"
	modules_enabled = { "muc_plain_join" }
	muc_room_locking = false
	restrict_room_creation = false
