// Named only by the share interfaces (IShareService, IEventSubscriber, IListProvider), which nothing
// implements: the types exist, with nothing in them.
public class ShareRequest
{
}

public class ShareTarget
{
}

public class QueryFilter
{
}
