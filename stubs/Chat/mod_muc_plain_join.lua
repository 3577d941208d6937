-- Stands in for the game's chat server taking a plain presence to room/nick (the older groupchat join the game's client sends) as a join: marks it as a MUC join.
local muc_ns = "http://jabber.org/protocol/muc";

module:hook("presence/full", function(event)
	local stanza = event.stanza;
	if stanza.attr.type == nil and not stanza:get_child("x", muc_ns) then
		stanza:tag("x", { xmlns = muc_ns }):up();
	end
end, 10);
